/*
 * Draws a semicircular gauge with SkiaSharp, and the pointer position is held in
 * sweepAngleSlider's value as degrees from 0 to 180. A change to Value or MaximumValue calls
 * InitiateProgressUpdate, which maps Value onto that range through GetIndicatorAngularDistance and
 * moves the slider, in steps when IsAnimated is true. Every slider change invalidates gaugeCanvas,
 * and the paint handler reads the slider back to place the pointer and reads Value to print the
 * label. _progressUpdateVersion is shared by overlapping updates, so only the newest one keeps
 * animating.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace BraneLio.Forms.CustomView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GaugeControl : ContentView
	{

		/// <summary>
		/// Read at the start of each update, but changing it alone does not redraw anything because
		/// it has no change callback.
		/// </summary>
		public static BindableProperty IsAnimatedProperty =
			BindableProperty.Create(nameof(IsAnimated), typeof(bool), typeof(GaugeControl), defaultValue: false, BindingMode.TwoWay);

		/// <summary>
		/// Both Value and MaximumValue route to OnValueChanged, so a change to either one
		/// recomputes the pointer angle.
		/// </summary>
		public static BindableProperty ValueProperty =
			BindableProperty.Create(nameof(Value), typeof(decimal), typeof(GaugeControl), defaultValue: decimal.Zero, BindingMode.TwoWay, propertyChanged: OnValueChanged);

		public static BindableProperty MaximumValueProperty =
			BindableProperty.Create(nameof(MaximumValue), typeof(int), typeof(GaugeControl), defaultValue: 0, BindingMode.TwoWay, propertyChanged: OnValueChanged);

		/// <summary>
		/// Pixel gap used in SetDrawing when it works out the centre height and the radius.
		/// </summary>
		private readonly int _padding = 20;

		// Gauge
		private readonly int _gaugeStartAngle = -180;
		/// <summary>
		/// Span of the half circle in degrees. It is also the slider maximum and the scale used by
		/// GetIndicatorAngularDistance.
		/// </summary>
		private readonly int _gaugeSweepAngle = 180;

		/// <summary>
		/// Angle in degrees between the pointer direction and each of the triangle's two base
		/// edges, so the base points back toward the centre.
		/// </summary>
		private readonly int _angularDistancePointer = 160;

		private readonly bool _isAntialias = true;

		/// <summary>
		/// Incremented by each update. An animation loop that finds a different number after its
		/// delay stops, which leaves the newer update to drive the slider.
		/// </summary>
		private int _progressUpdateVersion;

		public GaugeControl()
		{
			InitializeComponent();

			// The slider stores the pointer angle, so its range must match the gauge sweep.
			sweepAngleSlider.Maximum = _gaugeSweepAngle;
		}

		public bool IsAnimated
		{
			get => (bool)GetValue(IsAnimatedProperty);
			set => SetValue(IsAnimatedProperty, value);
		}

		public decimal Value
		{
			get => (decimal)GetValue(ValueProperty);
			set => SetValue(ValueProperty, value);
		}

		public int MaximumValue
		{
			get => (int)GetValue(MaximumValueProperty);
			set => SetValue(MaximumValueProperty, value);
		}

		private static void OnValueChanged(BindableObject bindable, object oldValue, object newValue)
		{
			(bindable as GaugeControl)?.InitiateProgressUpdate();
		}

		private async void InitiateProgressUpdate()
		{
			int currentValue = (int)sweepAngleSlider.Value;
			int newProgress = GetIndicatorAngularDistance();
			// Captured after the increment so that this call can tell when a later call has
			// superseded it.
			int version = ++_progressUpdateVersion;

			if (IsAnimated)
			{
				if (newProgress > currentValue)
				{
					// Moves in steps of 5 degrees with a 5 ms delay each: going from 0 to 137 the
					// slider visits 0, 5, ..., 135, and the final assignment below lands on 137.
					for (int i = currentValue; i < newProgress; i += 5)
					{
						sweepAngleSlider.Value = i;

						await Task.Delay(5);

						if (version != _progressUpdateVersion)
						{
							return;
						}
					}
				}

				else
				{
					for (int i = currentValue; i > newProgress; i -= 5)
					{
						sweepAngleSlider.Value = i;

						await Task.Delay(5);

						if (version != _progressUpdateVersion)
						{
							return;
						}
					}
				}
			}

			// Evaluated before the final assignment, it is true only when the slider already sits
			// at the target, for example an unanimated update whose angle did not change.
			var needRepaint = sweepAngleSlider.Value == newProgress && newProgress == currentValue;

			sweepAngleSlider.Value = newProgress;

			// se lo slider non cambia, il repaint non viene scatenato
			if (needRepaint)
			{
				gaugeCanvas.InvalidateSurface();
			}
		}

		/// <summary>
		/// The null check skips the repaint while gaugeCanvas has not been assigned.
		/// </summary>
		private void SliderValueChanged(object sender, ValueChangedEventArgs args)
		{
			// Repaint tachimetro
			gaugeCanvas?.InvalidateSurface();
		}

		private void OnCanvasViewPaintSurfaceAsync(object sender, SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs args)
		{
			SkiaSharp.SKCanvas canvas = args.Surface.Canvas;

			SkiaSharp.SKImageInfo info = args.Info;
			canvas.Clear();

			// From 100000 upward only the label is drawn, while negative values of any size still
			// get the full gauge.
			if (Value < 100000)
			{
				SetDrawing(canvas, info.Width, info.Height);
			}
			else
			{
				SetDrawingWithBigValue(canvas, info.Width, info.Height);
			}
		}

		private void SetDrawing(SkiaSharp.SKCanvas canvas, int canvasWidth, int canvasHeight)
		{
			#region GAUGE

			// Deterministico posizionamento centro semi-circonferenza
			float cx = canvasWidth / 2;
			float cy = canvasHeight / 2 + _padding + 10; // 10 è lo spessore del cursore

			// Raggio semi-circonferenza (scegliere opportunità su larghezza o altezza in base a quella più piccola)
			// Inoltre, semi-circonferenza deve avere raggio minore di 20, per distanza minima da bordi totali
			float radius = (cx > cy) ? cy + 10 - _padding : cx - _padding;
			// For a 400 by 200 canvas, cx = 200 and cy = 130; the wider branch gives radius 130 +
			// 10 - 20 = 120 and a stroke thickness of 24. Integer division means an odd width of
			// 401 still gives cx = 200.
			float thickness = radius * 20 / 100;

			float bordoSinistroSemiCirconferenza = cx - radius;
			float bordoSuperioreSemiCirconferenza = cy - radius;
			float bordoDestroSemieCirconferenza = cx + radius;
			float bordoInferioreSemiCirconferenza = cy + radius;

			// Properties around gauge
			int gaugeStartAngle = _gaugeStartAngle;
			int gaugeSweepAngle = _gaugeSweepAngle;

			// Each half takes 90 degrees. Red runs from the left end (-180) to the top and green
			// from the top (-90) to the right end, because Skia measures angles clockwise on
			// screen.
			int firstSplitPersentage = gaugeSweepAngle / 2; // 50%
			int secondSplitPersentage = gaugeSweepAngle / 2; // 50%

			int firstSplitStartAngle = gaugeStartAngle;
			int firstSplitSweepAngle = firstSplitPersentage;

			int secondSplitStartAngle = gaugeStartAngle + firstSplitSweepAngle;
			int secondSplitSweepAngle = secondSplitPersentage;

			// The yellow bar is a rectangle thickness/4 wide and thickness tall, centred on the
			// top of the arc, straddling the stroke where red meets green.
			float xPointerStart = cx - (thickness / 8);
			float yPointerStart = bordoSuperioreSemiCirconferenza - ((thickness / 2));

			float xPointerEnd = cx + (thickness / 8);
			float yPointerEnd = bordoSuperioreSemiCirconferenza + ((thickness / 2));

			using (var path = new SkiaSharp.SKPath())
			using (var paint = new SkiaSharp.SKPaint()
			{
				Color = SkiaSharp.SKColors.Red,
				IsAntialias = _isAntialias,
				StrokeWidth = thickness,
				Style = SkiaSharp.SKPaintStyle.Stroke
			})
			{
				path.AddArc(new SkiaSharp.SKRect(bordoSinistroSemiCirconferenza, bordoSuperioreSemiCirconferenza, bordoDestroSemieCirconferenza, bordoInferioreSemiCirconferenza),
					firstSplitStartAngle, // Cominciando sulla sinistra
					firstSplitSweepAngle); // 90 gradi

				canvas.DrawPath(path, paint);
			}

			using (var path = new SkiaSharp.SKPath())
			using (var paint = new SkiaSharp.SKPaint()
			{
				Color = SkiaSharp.SKColors.Green,
				IsAntialias = _isAntialias,
				StrokeWidth = thickness,
				Style = SkiaSharp.SKPaintStyle.Stroke
			})
			{
				path.AddArc(new SkiaSharp.SKRect(bordoSinistroSemiCirconferenza, bordoSuperioreSemiCirconferenza, bordoDestroSemieCirconferenza, bordoInferioreSemiCirconferenza),
					secondSplitStartAngle, // Cominciando sulla Top
					secondSplitSweepAngle); // 90 gradi

				canvas.DrawPath(path, paint);
			}

			// draw rect
			using (var path = new SkiaSharp.SKPath())
			using (var paint = new SkiaSharp.SKPaint()
			{
				Color = SkiaSharp.SKColors.Yellow,
				IsAntialias = _isAntialias,
				Style = SkiaSharp.SKPaintStyle.Fill
			})
			{
				path.AddRect(new SkiaSharp.SKRect(xPointerStart, yPointerStart, xPointerEnd, yPointerEnd));

				canvas.DrawPath(path, paint);
			}

			// A slider value of 0 gives 180 degrees, with the pointer at the left end, and 180
			// gives 0 degrees at the right end. These are mathematical angles, so the y terms
			// below are subtracted.
			var angleDegree = Math.Abs(_gaugeStartAngle) - sweepAngleSlider.Value;

			// centro + raggio*cos(alpha)
			var posizioneRelativaAggiuntivaCursore = _angularDistancePointer;

			var angleDegreeStart = angleDegree + posizioneRelativaAggiuntivaCursore;
			var angleDegreeEnd = angleDegree - posizioneRelativaAggiuntivaCursore;

			// The triangle's tip sits on the inner edge of the stroke, since the stroke is centred
			// on the radius. The two base points lie 1.5 thickness away at the angle plus and
			// minus 160 degrees, so at 90 degrees the base lies below the tip, toward the centre.
			float x1 = cx + (float)(radius - (thickness / 2)) * (float)(Math.Cos(angleDegree / 180 * Math.PI));

			float y1 = cy - ((float)(radius - (thickness / 2)) * (float)(Math.Sin(angleDegree / 180 * Math.PI)));

			float x2 = x1 + (float)(thickness * 1.5 * (float)(Math.Cos(angleDegreeStart / 180 * Math.PI)));
			float y2 = y1 - (float)(thickness * 1.5 * (float)(Math.Sin(angleDegreeStart / 180 * Math.PI)));

			float x3 = x1 + (float)(thickness * 1.5 * (float)(Math.Cos(angleDegreeEnd / 180 * Math.PI)));
			float y3 = y1 - (float)(thickness * 1.5 * (float)(Math.Sin(angleDegreeEnd / 180 * Math.PI)));

			// cursore
			using (var path = new SkiaSharp.SKPath())
			using (var paint = new SkiaSharp.SKPaint()
			{
				Color = SkiaSharp.SKColors.Black,
				IsAntialias = _isAntialias,
				Style = SkiaSharp.SKPaintStyle.Fill
			})
			{
				path.AddPoly(new[] {
									new SkiaSharp.SKPoint(x1, y1),
									new SkiaSharp.SKPoint(x2, y2),
									new SkiaSharp.SKPoint(x3, y3)
								}, close: true);

				// if -1 hide diplacer
				if (Value != -1)
				{
					// Value -1 is the not-available marker: the pointer is left out and the label
					// reads n.c., drawn in red because its sign is -1.
					canvas.DrawPath(path, paint);
				}
			}

			// Text Percent
			string text = (Value == -1) ? "n.c." : Math.Abs(Value).ToString("0.#") + " %";
			// The sign picks the colour: negative is red, positive green and zero black. The label
			// shows the absolute value with at most one decimal, so -12.34 prints 12.3 %.
			var tipoText = Math.Sign(Value);
			var textColor = (tipoText == -1) ? SkiaSharp.SKColors.Red : (tipoText == 1) ? SkiaSharp.SKColors.Green : SkiaSharp.SKColors.Black;
			using (var paint = new SkiaSharp.SKPaint())
			{
				paint.Color = textColor;
				paint.FakeBoldText = true;
				paint.IsAntialias = _isAntialias;
				paint.Style = SkiaSharp.SKPaintStyle.Fill;
				paint.TextAlign = SkiaSharp.SKTextAlign.Center;

				paint.TextSize = (radius * 30 / 100);

				// The text is horizontally centred with its baseline on the arc centre, so it sits
				// inside the half circle.
				canvas.DrawText(text, cx, cy, paint);
			}
			#endregion
		}

		/// <summary>
		/// Draws only the label, with no arc or pointer, centred on the canvas and sized at half
		/// the radius, which here is the smaller of cy + 10 and cx with no padding.
		/// </summary>
		private void SetDrawingWithBigValue(SkiaSharp.SKCanvas canvas, int canvasWidth, int canvasHeight)
		{
			// Deterministico posizionamento centro semi-circonferenza
			float cx = canvasWidth / 2;
			float cy = canvasHeight / 2;

			// Raggio semi-circonferenza (scegliere opportunità su larghezza o altezza in base a quella più piccola)
			float radius = (cx > cy) ? cy + 10 : cx;

			// Text Percent
			string text = (Value == -1) ? "n.c." : Math.Abs(Value).ToString("0.#") + " %";

			var dimFont = Math.Sign(Value);
			var colorText = (dimFont == -1) ? SkiaSharp.SKColors.Red : (dimFont == 1) ? SkiaSharp.SKColors.Green : SkiaSharp.SKColors.Black;
			using (var paint = new SkiaSharp.SKPaint())
			{
				paint.Color = colorText;
				paint.FakeBoldText = true;
				paint.IsAntialias = _isAntialias;
				paint.Style = SkiaSharp.SKPaintStyle.Fill;
				paint.TextAlign = SkiaSharp.SKTextAlign.Center;

				paint.TextSize = (radius * 50 / 100);

				canvas.DrawText(text, cx, cy, paint);
			}
		}

		/// <summary>
		/// Maps Value from -MaximumValue..MaximumValue onto 0..180 degrees and clamps values
		/// outside that range to the ends. With MaximumValue 50, Value 25 gives 75 / 100 = 0.75 and
		/// so 135 degrees, Value -60 gives 0 and Value 80 gives 180.
		/// </summary>
		private int GetIndicatorAngularDistance()
		{
			var totalDegree = MaximumValue * 2;

			var sumValorito = decimal.Zero;

			// Se positivo
			if (Math.Sign(Value) >= 0)
			{
				if (Value > MaximumValue)
				{
					sumValorito = MaximumValue * 2;
				}
				else
				{
					sumValorito = Value + MaximumValue;
				}
			}
			else // se NEGATIVO
			{
				if (Math.Abs(Value) > MaximumValue)
				{
					sumValorito = 0;
				}
				else
				{
					sumValorito = MaximumValue + Value;
				}
			}

			// Divides the shifted value by the full span as a float. The cast to int below
			// truncates, so 134.9 becomes 134.
			var percentToArc = (float)sumValorito / totalDegree;

			var angleDegree = _gaugeSweepAngle * percentToArc;

			return (int)angleDegree;
		}
	}
}
