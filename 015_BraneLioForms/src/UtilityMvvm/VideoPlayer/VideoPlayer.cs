using System;
using Xamarin.Forms;

namespace BraneLio.Forms.UtilityMvvm.VideoPlayer
{
    public abstract class VideoSource : Element
    {
        public static VideoSource FromFile(string file) => new FileVideoSource { File = file };

        public static VideoSource FromResource(string path) => new ResourceVideoSource { Path = path };
    }

    public class FileVideoSource : VideoSource
    {
        public string File { get; set; }
    }

    public class ResourceVideoSource : VideoSource
    {
        public string Path { get; set; }
    }

    public class VideoPlayer : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(VideoSource), typeof(VideoPlayer), null);

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(TimeSpan), typeof(VideoPlayer), TimeSpan.Zero, BindingMode.TwoWay);

        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(VideoPlayer), true);

        public VideoSource Source
        {
            get => (VideoSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public TimeSpan Position
        {
            get => (TimeSpan)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public bool AutoPlay
        {
            get => (bool)GetValue(AutoPlayProperty);
            set => SetValue(AutoPlayProperty, value);
        }
    }
}
