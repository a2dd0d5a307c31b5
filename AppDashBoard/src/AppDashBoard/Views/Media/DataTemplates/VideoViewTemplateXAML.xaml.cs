/*
 * Shows a video thumbnail in a Grid and opens the video full screen on tap. Each new non-null
 * ImageSource is copied into the XAML image element, while UrlVideo is only stored until a tap
 * reads it.
 */
using System;
using AppDashBoard.Extensions.MediaView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Media.DataTemplates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VideoViewTemplateXAML : Grid
	{
		public static BindableProperty ImageSourceProperty = BindableProperty.Create(propertyName: "ImageSource",
			   returnType: typeof(ImageSource),
			   declaringType: typeof(ImageViewTemplateXAML),
			   defaultValue: default(ImageSource),
			   defaultBindingMode: BindingMode.TwoWay,
			   propertyChanged: ImageSourcePropertyChanged);

		/// <summary>
		/// A null new value is ignored, so clearing the binding leaves the previous picture shown.
		/// </summary>
		static void ImageSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (VideoViewTemplateXAML)bindable;
			if (control != null)
			{
				if (newValue != null)
				{
					control.imagevideo.Source = (ImageSource)newValue;
				}
			}
		}

		public ImageSource ImageSource
		{
			get { return (ImageSource)GetValue(ImageSourceProperty); }
			set { SetValue(ImageSourceProperty, value); }
		}


		public static BindableProperty UrlVideoProperty =
			BindableProperty.Create(propertyName: "UrlVideo",
								  returnType: typeof(string),
								  declaringType: typeof(ImageViewTemplateXAML),
								  defaultBindingMode: BindingMode.TwoWay);

		public string UrlVideo
		{
			get { return (string)GetValue(UrlVideoProperty); }
			set { SetValue(UrlVideoProperty, value); }
		}

		public VideoViewTemplateXAML()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The modal push runs without animation and is not awaited, so this handler returns before
		/// navigation finishes.
		/// </summary>
		void VideoPlay_Tapped(object sender, EventArgs e)
		{
			FullscreenVideo fullscreenVideo = new FullscreenVideo(UrlVideo);

			Navigation.PushModalAsync(fullscreenVideo, false);
		}
	}
}
