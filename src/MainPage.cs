namespace LorraRo
{
    /// <summary>
    /// The app's main page. Once its content is a Grid it shows popups inside itself, over that content;
    /// before that they open as modal pages.
    /// </summary>
    public class MainPage : ContentPage
    {
        public bool PopUpsRegistered() => Content is Grid;

        public void InvokePopUp(LorraRoPopUp pop)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var host = (Grid)Content;
                var view = pop.Content;
                pop.Content = null;
                Grid.SetRowSpan(view, Math.Max(1, host.RowDefinitions.Count));
                Grid.SetColumnSpan(view, Math.Max(1, host.ColumnDefinitions.Count));
                host.Add(view);
                pop.CloseInHost = () => host.Remove(view);
            });
        }
    }
}
