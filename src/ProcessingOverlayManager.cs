namespace LorraRo
{
    /// <summary>
    /// A busy overlay over the app's main page: a spinning logo, a text and a progress figure. It closes
    /// when its state is set to Done.
    /// </summary>
    public class ProcessingOverlayManager
    {
        private readonly ProcessingCircleAnimation animation = new ProcessingCircleAnimation(60);
        private readonly Label progress = new Label { HorizontalTextAlignment = TextAlignment.Center };
        private Task<LorraRoPopUp> overlay;
        private ProcessingOverlayState state = ProcessingOverlayState.Processing;

        public Task DisplayAsync(string text)
        {
            animation.ShowProcessingAnimation();
            overlay = AppGlobal.DisplayAlertWithButtons(text, new VerticalStackLayout { animation, progress });
            return overlay;
        }

        /// <summary>
        /// Shows how far the work has come, in percent.
        /// </summary>
        public void ProcessingText(int percent) => MainThread.BeginInvokeOnMainThread(() => progress.Text = $"{percent}%");

        public ProcessingOverlayState CurrentProcessState
        {
            get => state;
            set
            {
                state = value;
                if (value == ProcessingOverlayState.Done)
                {
                    animation.StopProcessingAnimation();
                    overlay?.ContinueWith(t => t.Result.Close());
                }
            }
        }
    }
}
