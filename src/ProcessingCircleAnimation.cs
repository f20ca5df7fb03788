/*
 * Shows a round image inside a MAUI frame and animates it while work is in progress. The
 * constructor builds the layout: a transparent frame holds a Border whose corner radius is half
 * the size, and the Border holds the image. ShowProcessingAnimation sets a shared processing flag.
 * It then starts a background loop that runs each animation pass on the main thread until
 * StopProcessingAnimation clears the flag. Stop waits one second before it resets the border's
 * stroke, scale and rotation. StartProcessingAnimation only forwards its arguments to
 * ShowProcessingAnimation.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Shapes;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace LorraRo
{
    public class ProcessingCircleAnimation : Frame
    {
        private Image imageview;
        /// <summary>
        /// The caller and the background loop share this flag. ShowProcessingAnimation sets it and
        /// StopProcessingAnimation clears it, and each loop checks it between steps to know when to
        /// end.
        /// </summary>
        private bool processing = false;
        /// <summary>
        /// Used when ShowProcessingAnimation is passed None. If this is also None, no animation
        /// starts.
        /// </summary>
        private ProcessingAnimationType AnimationType = ProcessingAnimationType.ScalingAnimationWithBorder;


        private Microsoft.Maui.Controls.Border border;
        /// <summary>
        /// The frame is size by size, while the image and border are size - 2 with a 1-unit margin
        /// so they sit inside it. For example, size 100 gives a 98 by 98 border with a corner
        /// radius of 50.
        /// </summary>
        public ProcessingCircleAnimation(int size = 100, string imagepath = "", ProcessingAnimationType ProcessingAnimation = ProcessingAnimationType.ScalingAnimationWithBorder)
        {
            AnimationType = ProcessingAnimation;
            this.HeightRequest = size;
            this.WidthRequest = size;
            this.BackgroundColor = Colors.Transparent;
            imageview = new Image();
            imageview.BackgroundColor = Colors.Transparent;
            imageview.VerticalOptions = LayoutOptions.CenterAndExpand;
            imageview.HorizontalOptions= LayoutOptions.CenterAndExpand;
            imageview.Aspect = Aspect.AspectFit;
           // An empty or null imagepath falls back to the product logo file in the app's System
           // data folder.
           imageview.Source = string.IsNullOrEmpty(imagepath) ? ImageSource.FromFile(AppGlobal.GetAppInternalDataPath(AppPathType.System,AppGlobal.ProductLogoFileName)) : ImageSource.FromFile(imagepath);
            imageview.BackgroundColor = Colors.Transparent;
            imageview.HeightRequest = size - 2;
            imageview.WidthRequest = size - 2;
            border = new Microsoft.Maui.Controls.Border { BackgroundColor = Colors.Transparent,HeightRequest = size - 2, WidthRequest=size-2, Margin = new Thickness(1) , HorizontalOptions= LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };

            // Integer division, so an odd size rounds down (101 gives 50). The radius is still at
            // least half the border's side (size - 2), so the rounded rectangle draws as a circle.
            int radius = size / 2;
            this.border.StrokeShape = new RoundRectangle
            {
                CornerRadius = new CornerRadius(radius, radius, radius, radius),

            };
            this.border.Content = imageview;
            // Zero thickness hides the ring until the ScalingAnimationWithBorder mode sets it to
            // 4.
            this.border.StrokeThickness = 0;
            this.Content = border; 

        }
        /// <summary>
        /// True from a successful Show call until Stop is called. The loop may still finish its
        /// current step after this turns false.
        /// </summary>
        public bool IsAnimationPlaying
        {
            get { return processing; }
        }


        public void StartProcessingAnimation(string? ImageWithPath = "", ProcessingAnimationType anitype = ProcessingAnimationType.None, bool IsDirectionAntiClock =false)
        {
            ShowProcessingAnimation( ImageWithPath, anitype, IsDirectionAntiClock );
        }

        public void ShowProcessingAnimation(string? ImageWithPath = "", ProcessingAnimationType anitype = ProcessingAnimationType.None,bool IsDirectionAntiClock=false)
        {
         

            // An explicit type wins. None falls back to the constructor's type, and if that is
            // also None the method returns without setting processing.
            if (anitype == ProcessingAnimationType.None)
            {
                if (this.AnimationType != ProcessingAnimationType.None)
                    anitype = this.AnimationType;
                else
                    return;
            }

            // The flag is set before the background task starts, so IsAnimationPlaying is true as
            // soon as this method returns.
            this.processing = true;
            // The task is not awaited. Each call starts its own loop, and all loops read the same
            // flag, so one Stop ends them all.
            Task.Run(async () =>
            {

                if (this.imageview != null)
                {
                    if (anitype == ProcessingAnimationType.ScalingAnimationWithBorder)
                    {
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            // The image is replaced only when a path is given; otherwise the
                            // current image stays.
                            if (!string.IsNullOrEmpty(ImageWithPath))
                                this.imageview.Source = ImageSource.FromFile(ImageWithPath);

                            this.border.StrokeThickness = 4;

                        });
                        // Each iteration is one main-thread pass of four 250 ms steps, about one
                        // second in total. The scale pulses 1 → 1.05 → 1.1 → 1.05 → 1 while the
                        // gradient's direction steps through four diagonals, so the coloured ring
                        // appears to turn.
                        while (this.processing)
                        {
                            await MainThread.InvokeOnMainThreadAsync(async () =>
                            {

                                border.Stroke = new LinearGradientBrush
                                {
                                    StartPoint = new Point(0f, 1f),
                                    EndPoint = new Point(1f, 0f),
                                    GradientStops = new GradientStopCollection
                       {
                            new GradientStop {Color = Colors.LightYellow, Offset = 0.1f},
                            new GradientStop {Color = Colors.DarkBlue, Offset = 1.0f}
                        }
                                };
                                await this.border.ScaleTo(1.05, 250, Easing.Linear);
                                // This return only leaves the current pass. The outer while then
                                // sees the cleared flag and exits.
                                if (this.processing == false)
                                    return;
                                border.Stroke = new LinearGradientBrush
                                {
                                    StartPoint = new Point(0f, 0f),
                                    EndPoint = new Point(1f, 1f),
                                    GradientStops = new GradientStopCollection
                       {
                            new GradientStop {Color = Colors.LightYellow, Offset = 0.1f},
                            new GradientStop {Color = Colors.DarkBlue, Offset = 1.0f}
                        }
                                };
                                await this.border.ScaleTo(1.1, 250, Easing.Linear);
                                if (this.processing == false)
                                    return;
                                border.Stroke = new LinearGradientBrush
                                {
                                    StartPoint = new Point(1f, 0f),
                                    EndPoint = new Point(0f, 1f),
                                    GradientStops = new GradientStopCollection
                       {
                            new GradientStop {Color = Colors.LightYellow, Offset = 0.1f},
                            new GradientStop {Color = Colors.DarkBlue, Offset = 1.0f}
                        }
                                };
                                await this.border.ScaleTo(1.05, 250, Easing.Linear);
                                if (this.processing == false)
                                    return;
                                border.Stroke = new LinearGradientBrush
                                {
                                    StartPoint = new Point(1f, 1f),
                                    EndPoint = new Point(0f, 0f),
                                    GradientStops = new GradientStopCollection
                       {
                            new GradientStop {Color = Colors.LightYellow, Offset = 0.1f},
                            new GradientStop {Color = Colors.DarkBlue, Offset = 1.0f}
                        }
                                };
                                await this.border.ScaleTo(1, 250, Easing.Linear);
                              
                            });
                        }
                    }
                    else if (anitype == ProcessingAnimationType.ScalingAnimation)
                    {
                        // This mode never changes the stroke, so the ring keeps whatever thickness
                        // the border currently has.
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            if (!string.IsNullOrEmpty(ImageWithPath))
                                this.imageview.Source = ImageSource.FromFile(ImageWithPath);
                        });
                        while (this.processing)
                        {
                            await MainThread.InvokeOnMainThreadAsync(async () =>
                            {
                                // The same four-step pulse as the bordered mode, with no gradient
                                // changes.
                                await this.border.ScaleTo(1.05, 250, Easing.Linear);
                                if (this.processing == false)
                                    return;
                                await this.border.ScaleTo(1.1, 250, Easing.Linear);
                                if (this.processing == false)
                                    return;
                                await this.border.ScaleTo(1.05, 250, Easing.Linear);
                                if (this.processing == false)
                                    return;
                                await this.border.ScaleTo(1, 250, Easing.Linear);
                             
                            });

                        }
                    }
                    else if (anitype == ProcessingAnimationType.RotatingAnimation)
                    {
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            if (!string.IsNullOrEmpty(ImageWithPath))
                                this.imageview.Source = ImageSource.FromFile(ImageWithPath);
                        });
                        while (this.processing)
                        {
                            // Clockwise rotates only the image, while anticlockwise rotates the
                            // whole border together with its image.
                            if (!IsDirectionAntiClock)
                            {
                                await MainThread.InvokeOnMainThreadAsync(async () =>
                                {
                                    await this.imageview.RotateTo(360, 2000, Easing.Linear);
                                   
                                    // Resetting to 0 lets the next RotateTo(360) turn a full
                                    // circle again. Left at 360, the next call would have nothing
                                    // to rotate.
                                    this.imageview.Rotation = 0;
                                });
                                // The flag is only checked after a full two-second turn, so
                                // stopping can lag by up to one turn.
                                if (this.processing == false)
                                    break;
                            }
                            else
                            {
                                await MainThread.InvokeOnMainThreadAsync(async () =>
                                {
                                    // A negative target angle makes the border turn anticlockwise;
                                    // resetting to 0 afterwards lets every pass turn a full
                                    // circle.
                                    await this.border.RotateTo(-360, 2000, Easing.Linear);
                                  
                                    this.border.Rotation = 0;
                                });
                                if (this.processing == false)
                                    break;
                            }
                            

                        }
                    }
                }

            });



        }

        /// <summary>
        /// Clearing the flag only asks the loops to stop after their current step. The visual reset
        /// happens later on a background task.
        /// </summary>
        public void StopProcessingAnimation()
        {
            this.processing = false;

            Task.Run(async () =>
            {

                // The one-second wait covers any pending 250 ms scale step before the reset. A
                // rotation turn lasts two seconds, so it can still be running when the reset
                // happens.
                await Task.Delay(1000);

                if (this.border != null)
                {
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        // A stroke thickness of zero hides the ring again for the next start.
                        // Scale and rotation go back to their resting values of 1 and 0.
                        this.border.StrokeThickness = 0;
                        this.border.Scale = 1;
                        this.border.Rotation = 0;
                    });
                }

            });


        }

    

    }
}
