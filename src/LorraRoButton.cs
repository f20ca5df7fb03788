namespace LorraRo
{
    /// <summary>
    /// A button with text and an image placed as LorraRoButtonOrientation says.
    /// </summary>
    public class LorraRoButton : Button
    {
        /// <summary>
        /// An empty image path gives a text-only button.
        /// </summary>
        public LorraRoButton(string text, string imageFileNameWithPath = "", LorraRoButtonOrientation orientation = LorraRoButtonOrientation.LeftImage)
        {
            Text = text;
            if (!string.IsNullOrEmpty(imageFileNameWithPath))
                ImageSource = ImageSource.FromFile(imageFileNameWithPath);
            // LorraRoButtonOrientation lists the sides in the order of MAUI's ImagePosition.
            ContentLayout = new ButtonContentLayout((ButtonContentLayout.ImagePosition)(int)orientation, 5);
        }
    }
}
