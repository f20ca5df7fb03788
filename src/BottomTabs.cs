/*
 * Builds a row of equal-width tab buttons: each AddTab adds a star column and one LorraRoButton in
 * it. The setters find a tab by its position among the grid's LorraRoButton children, so tabs
 * count from 0 in the order they were added.
 */
namespace LorraRo
{
    /// <summary>
    /// The tab strip at the bottom of a LorraRoPage: one button a tab, its icon above its text.
    /// </summary>
    public class BottomTabs : Grid
    {
        private int minimumwidth;

        public int MinimumTabbuttonWidth
        {
            get => minimumwidth;
            set
            {
                minimumwidth = value;
                // Existing tabs are updated here, and later tabs take the stored value in AddTab.
                foreach (var tab in Children.OfType<LorraRoButton>())
                    tab.MinimumWidthRequest = value;
            }
        }

        public void AddTab(string text, string icon, AppPathType pt)
        {
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // Count - 1 is the column just added, so a third tab lands in column 2.
            this.Add(new LorraRoButton(text, IconPath(icon, pt), LorraRoButtonOrientation.TopImage) { MinimumWidthRequest = minimumwidth }, ColumnDefinitions.Count - 1, 0);
        }

        public void SetTabText(int index, string text) => Tab(index).Text = text;

        public void SetTabImage(int index, string icon, AppPathType pt) => Tab(index).ImageSource = ImageSource.FromFile(IconPath(icon, pt));

        /// <summary>
        /// ElementAt throws ArgumentOutOfRangeException for an index past the last tab.
        /// </summary>
        private LorraRoButton Tab(int index) => Children.OfType<LorraRoButton>().ElementAt(index);

        /// <summary>
        /// An empty icon gives "", which makes LorraRoButton text-only.
        /// </summary>
        private static string IconPath(string icon, AppPathType pt) => string.IsNullOrEmpty(icon) ? "" : AppGlobal.GetAppInternalDataPath(pt, icon);
    }
}
