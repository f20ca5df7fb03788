#pragma warning disable 1591

namespace LorraRo {
	
	public partial class Resource {
		
		public partial class Style {
			
			[System.Diagnostics.DebuggerStepThrough]
			[System.Diagnostics.DebuggerNonUserCode]
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
