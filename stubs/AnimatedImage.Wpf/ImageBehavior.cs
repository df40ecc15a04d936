// Replacement for the AnimatedImage.Wpf package, which the registry does not serve: attached
// properties that play the frames of an animated GIF source on an Image, decoded by WPF's own
// decoder and timed by the frames' own delays, repeating as RepeatBehavior says.
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace AnimatedImage.Wpf;

public static class ImageBehavior
{
    private static readonly DependencyProperty AnimatedSourceProperty = DependencyProperty.RegisterAttached(
        "AnimatedSource", typeof(ImageSource), typeof(ImageBehavior), new PropertyMetadata(null, OnSourceChanged));

    private static readonly DependencyProperty RepeatBehaviorProperty = DependencyProperty.RegisterAttached(
        "RepeatBehavior", typeof(RepeatBehavior), typeof(ImageBehavior), new PropertyMetadata(new RepeatBehavior(1), OnRepeatBehaviorChanged));

    /// <summary>The frames of the animated source, built once when it is set.</summary>
    private static readonly DependencyProperty AnimationProperty = DependencyProperty.RegisterAttached(
        "Animation", typeof(ObjectAnimationUsingKeyFrames), typeof(ImageBehavior));

    public static ImageSource? GetAnimatedSource(Image image) => (ImageSource?)image.GetValue(AnimatedSourceProperty);

    public static void SetAnimatedSource(Image image, ImageSource? value) => image.SetValue(AnimatedSourceProperty, value);

    public static void SetRepeatBehavior(Image image, RepeatBehavior value) => image.SetValue(RepeatBehaviorProperty, value);

    /// <summary>Stops what the image was playing, then plays its animated source, if it has one.</summary>
    private static void OnSourceChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
    {
        if (target is not Image image)
        {
            return;
        }
        image.BeginAnimation(Image.SourceProperty, null);
        image.ClearValue(AnimationProperty);

        ImageSource? source = GetAnimatedSource(image);
        BitmapDecoder? decoder = Decoder(source);
        if (decoder == null)
        {
            return;
        }
        if (decoder.Frames.Count < 2)
        {
            image.Source = source;
            return;
        }

        ObjectAnimationUsingKeyFrames animation = new();
        TimeSpan time = TimeSpan.Zero;
        foreach (BitmapSource frame in Compose(decoder))
        {
            animation.KeyFrames.Add(new DiscreteObjectKeyFrame(frame, KeyTime.FromTimeSpan(time)));
            time += Delay(decoder.Frames[animation.KeyFrames.Count - 1]);
        }
        animation.Duration = time;
        image.SetValue(AnimationProperty, animation);
        Play(image);
    }

    private static void OnRepeatBehaviorChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
    {
        if (target is Image image)
        {
            Play(image);
        }
    }

    /// <summary>Plays the frames already built, from the first, repeating as RepeatBehavior says.</summary>
    private static void Play(Image image)
    {
        if (image.GetValue(AnimationProperty) is ObjectAnimationUsingKeyFrames frames)
        {
            ObjectAnimationUsingKeyFrames animation = frames.Clone();
            animation.RepeatBehavior = (RepeatBehavior)image.GetValue(RepeatBehaviorProperty);
            animation.Freeze();
            image.BeginAnimation(Image.SourceProperty, animation);
        }
    }

    /// <summary>The decoder of a source read from a stream, a file or a decoded frame; null for any other.</summary>
    private static BitmapDecoder? Decoder(ImageSource? source)
    {
        switch (source)
        {
            case BitmapFrame frame:
                return frame.Decoder;
            case BitmapImage { StreamSource: Stream stream }:
                stream.Position = 0;
                return BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            case BitmapImage { UriSource: Uri uri }:
                return BitmapDecoder.Create(uri, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            default:
                return null;
        }
    }

    /// <summary>
    /// Each frame of a GIF covers only its own rectangle: it is drawn over the picture left by the
    /// previous one, which is first cleared when that frame asked to be restored to background.
    /// </summary>
    private static IEnumerable<BitmapSource> Compose(BitmapDecoder decoder)
    {
        int width = decoder.Frames.Max(f => Meta(f, "/imgdesc/Left") + f.PixelWidth);
        int height = decoder.Frames.Max(f => Meta(f, "/imgdesc/Top") + f.PixelHeight);
        if (decoder.Metadata is BitmapMetadata metadata && metadata.ContainsQuery("/logscrdesc/Width"))
        {
            width = Convert.ToInt32(metadata.GetQuery("/logscrdesc/Width"));
            height = Convert.ToInt32(metadata.GetQuery("/logscrdesc/Height"));
        }

        BitmapSource? previous = null;
        Rect cleared = Rect.Empty;
        foreach (BitmapFrame frame in decoder.Frames)
        {
            DrawingVisual visual = new();
            using (DrawingContext context = visual.RenderOpen())
            {
                if (previous != null)
                {
                    context.PushClip(new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(new Rect(0, 0, width, height)), new RectangleGeometry(cleared)));
                    context.DrawImage(previous, new Rect(0, 0, width, height));
                    context.Pop();
                }
                Rect area = new(Meta(frame, "/imgdesc/Left"), Meta(frame, "/imgdesc/Top"), frame.PixelWidth, frame.PixelHeight);
                context.DrawImage(frame, area);
                cleared = Meta(frame, "/grctlext/Disposal") == 2 ? area : Rect.Empty;
            }
            RenderTargetBitmap composed = new(width, height, 96, 96, PixelFormats.Pbgra32);
            composed.Render(visual);
            composed.Freeze();
            previous = composed;
            yield return composed;
        }
    }

    /// <summary>The frame's delay, kept in hundredths of a second; none is taken as 0.1 s.</summary>
    private static TimeSpan Delay(BitmapFrame frame)
    {
        int delay = Meta(frame, "/grctlext/Delay");
        return TimeSpan.FromMilliseconds(delay > 0 ? delay * 10 : 100);
    }

    private static int Meta(BitmapFrame frame, string query)
    {
        return frame.Metadata is BitmapMetadata metadata && metadata.ContainsQuery(query)
            ? Convert.ToInt32(metadata.GetQuery(query))
            : 0;
    }
}
