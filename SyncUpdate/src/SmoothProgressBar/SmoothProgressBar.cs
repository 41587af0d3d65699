/*
 * A progress bar drawn as one solid block in ProgressBarColor, filled in proportion to where Value
 * stands between Minimum and Maximum. Value is kept inside that range.
 */
namespace SmoothProgressBar
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public class SmoothProgressBar : UserControl
	{
		private int m_minimum = 0;
		private int m_maximum = 100;
		private int m_value = 0;
		private int m_step = 1;
		private Color m_progressBarColor = Color.Blue;

		public SmoothProgressBar()
		{
			// Painting is fully custom and double-buffered, and the control redraws on resize so
			// the fill follows the width.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			int range = m_maximum - m_minimum;
			// When Minimum equals Maximum the range is 0, and no fill is drawn, which avoids
			// dividing by zero.
			if (range > 0)
			{
				// The product is taken in long so it cannot overflow. For example, Minimum 0,
				// Maximum 200, Value 50 and width 120 give 50*120/200 = 30 pixels.
				int width = (int)((long)(m_value - m_minimum) * this.ClientRectangle.Width / range);
				using (SolidBrush brush = new SolidBrush(m_progressBarColor))
				{
					e.Graphics.FillRectangle(brush, 0, 0, width, this.ClientRectangle.Height);
				}
			}
			ControlPaint.DrawBorder3D(e.Graphics, this.ClientRectangle, Border3DStyle.SunkenOuter);
		}

		/// <summary>
		/// Keeps Minimum &lt;= Value &lt;= Maximum and repaints.
		/// </summary>
		private void SetRange(int minimum, int maximum, int value)
		{
			m_minimum = minimum;
			m_maximum = Math.Max(minimum, maximum);
			m_value = Math.Min(Math.Max(value, m_minimum), m_maximum);
			this.Invalidate();
		}

		public int Minimum
		{
			get { return m_minimum; }
			// A Minimum above Maximum raises Maximum to match. For example, with Maximum 100,
			// setting Minimum to 150 leaves both at 150 and Value at 150.
			set { SetRange(value, m_maximum, m_value); }
		}

		public int Maximum
		{
			get { return m_maximum; }
			// A Maximum below Minimum lowers Minimum to match. For example, with Minimum 10,
			// setting Maximum to 5 leaves both at 5 and Value at 5.
			set { SetRange(Math.Min(m_minimum, value), value, m_value); }
		}

		public int Value
		{
			get { return m_value; }
			set { SetRange(m_minimum, m_maximum, value); }
		}

		/// <summary>
		/// The amount a step advances Value by.
		/// </summary>
		public int Step
		{
			get { return m_step; }
			set { m_step = value; }
		}

		public Color ProgressBarColor
		{
			get { return m_progressBarColor; }
			set
			{
				m_progressBarColor = value;
				this.Invalidate();
			}
		}
	}
}
