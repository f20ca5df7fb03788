namespace LorraRo
{
    /// <summary>
    /// An alert box: a title bar in the theme's colour, the content, and up to three buttons numbered 1 to 3.
    /// It opens as a modal page, or inside a MainPage that hosts popups.
    /// </summary>
    public class LorraRoPopUp : ContentPage
    {
        private readonly Action<int> useraction;
        private readonly bool autoclose;

        /// <summary>
        /// Set by the MainPage that shows this popup inside itself, to take it away again.
        /// </summary>
        internal Action CloseInHost;

        /// <summary>
        /// Any of the buttons closes the popup.
        /// </summary>
        public LorraRoPopUp(string Title, View content, string theme, LorraRoButton button1 = null, LorraRoButton button2 = null, LorraRoButton button3 = null)
            : this(Title, content, theme, null, true, button1, button2, button3)
        {
        }

        /// <summary>
        /// A button is shown when its text is given; YesNoTheme shows Yes (1) and No (2) instead.
        /// </summary>
        public LorraRoPopUp(string Title, View content, string theme, string Button1text, string Button1_Image, string Button2text, string Button2_Image, string Button3text, string Button3_Image, bool YesNoTheme, Action<int> UserAction, bool AutoCloseOnButtonAction)
            : this(Title, content, theme, UserAction, AutoCloseOnButtonAction,
                  NewButton(YesNoTheme ? "Yes" : Button1text, Button1_Image),
                  NewButton(YesNoTheme ? "No" : Button2text, Button2_Image),
                  YesNoTheme ? null : NewButton(Button3text, Button3_Image))
        {
        }

        private LorraRoPopUp(string title, View content, string theme, Action<int> action, bool autoCloseOnButtonAction, params LorraRoButton[] buttons)
        {
            useraction = action;
            autoclose = autoCloseOnButtonAction;
            this.Title = title;
            var colour = Color.Parse((Enum.TryParse(theme, out LorraRoPopUpTheme t) ? t : LorraRoPopUpTheme.Blue).ToString());

            var buttonbar = new HorizontalStackLayout { Spacing = 10, HorizontalOptions = LayoutOptions.End, Margin = 10 };
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] == null)
                    continue;
                int number = i + 1;
                buttons[i].BackgroundColor = colour;
                buttons[i].TextColor = Colors.White;
                buttons[i].Clicked += (s, e) => UserAction(number);
                buttonbar.Add(buttons[i]);
            }

            var box = new VerticalStackLayout
            {
                new Label { Text = title, FontSize = 20, FontAttributes = FontAttributes.Bold, TextColor = Colors.White, BackgroundColor = colour, Padding = 10 }
            };
            if (content != null)
                box.Add(content);
            box.Add(buttonbar);

            Content = new Grid
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.5),
                Children =
                {
                    new Border
                    {
                        Stroke = colour,
                        StrokeThickness = 2,
                        BackgroundColor = Colors.White,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        Content = box
                    }
                }
            };
        }

        /// <summary>
        /// What a press of button number buttonNumber does: tells the caller, then closes when asked to.
        /// </summary>
        public void UserAction(int buttonNumber)
        {
            useraction?.Invoke(buttonNumber);
            if (autoclose)
                Close();
        }

        /// <summary>
        /// Takes the popup away, from the MainPage that shows it or from the modal stack.
        /// </summary>
        public void Close()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (CloseInHost != null)
                    CloseInHost();
                else if (AppGlobal.ApplicationMainPage.Navigation.ModalStack.LastOrDefault() == this)
                    AppGlobal.ApplicationMainPage.Navigation.PopModalAsync();
            });
        }

        private static LorraRoButton NewButton(string text, string imageFileNameWithPath) =>
            string.IsNullOrEmpty(text) ? null : new LorraRoButton(text, imageFileNameWithPath);
    }
}
