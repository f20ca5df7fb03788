#pragma warning disable 1591

namespace LorraRo {
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.1.99.25")]
	public partial class Resource {
		
		public partial class Color {
			
			[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
			[global::System.Diagnostics.DebuggerStepThroughAttribute()]
			private Color() {
			}
		}
	}
}
#pragma warning restore 1591
