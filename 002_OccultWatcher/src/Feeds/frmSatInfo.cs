/*
 * Shows a planet, its rings and satellites from pre-computed plot strings, and prints a one-page
 * event sheet. The constructor stores the string array, the planet index and the handler. Both the
 * panel's Paint handler and the PrintPage handler call PrintPlanetView, which reads entries 16 to
 * 23 of the array. PrintPage then adds the handler's own graphic, a centred title and a table of
 * event values. QueryPageSettings makes each printed page landscape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;
using System.Data;

namespace OccultWatcher.Feeds
{
	public partial class frmSatInfo : Form
	{
		/// <summary>
		/// Plot strings read by PrintPlanetView from indices 16 to 23; most hold '|'-separated
		/// values in invariant culture.
		/// </summary>
		private string[] m_SatPlotData;
		/// <summary>
		/// Index into the Planet enum; selects both the disc colour and the ring colour set passed
		/// to DrawRings.
		/// </summary>
		private int m_Planet;
		/// <summary>
		/// Supplies the event times, magnitudes, names, coordinates and graphic drawn on the
		/// printed page.
		/// </summary>
		private SatWatcherHandler m_Handler;

		internal frmSatInfo(string[] satPlotData,int planet, SatWatcherHandler handler)
		{
			// Controls must exist before the right-to-left layout is applied and before btnPrint's
			// text is replaced below.
			InitializeComponent();

			LanguageManagerFactory.LanguageManager.ConfigureRightToLeft(this);

			m_SatPlotData = satPlotData;
			m_Planet = planet;
			m_Handler = handler;

			btnPrint.Text = LanguageManagerFactory.LanguageManager.GetString("frmSatInfo.btnPrint");
		}

		private void pnlDrawing_Paint(object sender, PaintEventArgs e)
		{
			using (Graphics formGraphics = pnlDrawing.CreateGraphics())
			{
				PrintPlanetView(formGraphics, false, pnlDrawing.Width, pnlDrawing.Height);
			} 
		}
		/// <summary>
		/// Draws on whatever Graphics it is given, so the panel and the printed page share one
		/// layout; width and height bound where satellites and labels may be drawn.
		/// </summary>
		private void PrintPlanetView(Graphics formGraphics, bool print, int width, int height)
		{
			if (!print)
			{
				// Only the screen view is cleared to a background; on paper the page is already
				// blank.
				formGraphics.Clear(Color.Ivory);
				print = true;
			}

			// Ten slots indexed by casting Planet values; entries not assigned here keep the
			// default Color.
			Color[] planetColor = new Color[10];
			planetColor[(int)Planet.Jupiter] = Color.Chocolate;
			planetColor[(int)Planet.Saturn] = Color.White;
			planetColor[(int)Planet.Neptune] = Color.OrangeRed;
			planetColor[(int)Planet.Ceres] = Color.Gold;
			planetColor[(int)Planet.Pallas] = Color.Goldenrod;
			planetColor[(int)Planet.Uranus] = Color.CadetBlue;
			planetColor[(int)Planet.Comet] = Color.Aquamarine;
			planetColor[(int)Planet.Mars] = Color.MediumSlateBlue;

			#region Draw Circule Planet

			List<PointF> PixPLanet = new List<PointF>();
			// Entry 16 is a list of "x#y" pairs forming the planet outline; empty entries between
			// '|' separators are dropped before parsing.
			string[] spArr = m_SatPlotData[16].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string s in spArr)
			{
				string[] WXY = s.Split('#');
				PointF pix = new PointF(float.Parse(WXY[0], CultureInfo.InvariantCulture),
										float.Parse(WXY[1], CultureInfo.InvariantCulture));
				PixPLanet.Add(pix);
			}
			formGraphics.FillPolygon(new SolidBrush(planetColor[m_Planet]), PixPLanet.ToArray());
			#endregion

			// plot info
			if (!String.IsNullOrEmpty(m_SatPlotData[17]))
			{
				string[] sarr = m_SatPlotData[17].Split('|');

				// Entry 17 holds seven fields: ring count, two angles used as radians in
				// DrawRings, a scale, and three more floats passed on in this order.
				int numRings = int.Parse(sarr[0], CultureInfo.InvariantCulture);
				double ringA = double.Parse(sarr[1], CultureInfo.InvariantCulture);
				double ringD = double.Parse(sarr[2], CultureInfo.InvariantCulture);
				float ringFlat = float.Parse(sarr[3], CultureInfo.InvariantCulture);
				float ringXC = float.Parse(sarr[4], CultureInfo.InvariantCulture);
				float ringYC = float.Parse(sarr[5], CultureInfo.InvariantCulture);
				float rad = float.Parse(sarr[6], CultureInfo.InvariantCulture);
				List<float> dringArr = new List<float>();

				// Entry 18 must hold at least numRings + 1 radii, because DrawRings reads indices
				// 0 through numRings.
				spArr = m_SatPlotData[18].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string s in spArr)
				{
					dringArr.Add(float.Parse(s, CultureInfo.InvariantCulture));
				}

				DrawRings(formGraphics, numRings, dringArr.ToArray(), m_Planet, ringA, ringD, ringFlat, ringXC, ringYC, rad);
			}

			// Entry 19 is "zoom|count"; zoom is the radius of each satellite dot and the offset
			// used for label placement.
			string[] arr = m_SatPlotData[19].Split(new char[] { '|' });
			float zoom = float.Parse(arr[0], CultureInfo.InvariantCulture);
			int sats = Int32.Parse(arr[1]);

			spArr = m_SatPlotData[20].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
			List<bool> isOccult = new List<bool>();

			foreach (string s in spArr)
			{
				// Only the exact text "True" counts; any other spelling or case gives false.
				isOccult.Add(("True" == s));
			}

			List<float> xArr = new List<float>();
			spArr = m_SatPlotData[21].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string s in spArr)
			{
				xArr.Add(float.Parse(s, CultureInfo.InvariantCulture));
			}

			List<float> yArr = new List<float>();
			spArr = m_SatPlotData[22].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string s in spArr)
			{
				yArr.Add(float.Parse(s, CultureInfo.InvariantCulture));
			}

			List<string> sNameArr = new List<string>();
			// Names are split without dropping empty entries so each name stays at the same index
			// as its x and y, even if a name is blank.
			spArr = m_SatPlotData[23].Split('|');
			foreach (string s in spArr)
			{
				sNameArr.Add(s);
			}

			// Draw satellites at x, y location 
			for (int i = 0; i <= sats; i++)
			{
				// Index 0 is never drawn as a dot; the lists therefore need sats + 1 entries, and
				// indices 1..sats are the satellites.
				if (isOccult[i] && i != 0)
				{
					// A dot is skipped only when its left or top edge is past the right or bottom
					// bound.
					if (xArr[i]-zoom< width && yArr[i]-zoom<height)
						formGraphics.FillEllipse(print ? Brushes.Black : Brushes.White, xArr[i] - zoom, yArr[i] - zoom, 2 * zoom, 2 * zoom);
				}
			}

			// Put the sat name next to satellite position
			float[] xArrSort = new float[sats];
			// Copies the x values of satellites 1..sats so they can be sorted while index keeps
			// each one's original position.
			Array.Copy((Array)xArr.ToArray(), 1, (Array)xArrSort, 0, sats);
			int[] index = new int[sats];
			for (int i = 0; i < sats; i++)
				index[i] = i + 1;

			// Sorting by x lets labels be placed left to right, alternating above and below.
			Array.Sort(xArrSort, index);

			// Leader length shrinks as i grows. With sats = 4, middle is 3: i=1 goes up 138, i=2
			// down 107, i=3 up 107, i=4 down 76, so neighbouring names land at different heights.
			int middle = 1 + sats / 2;
			for (int i = 1; i <= sats; i++)
			{
				int lind = index[i - 1];
				float xI = xArr[lind];
				float yI = yArr[lind];
				if (xI < width && yI < height)
				{
					// Even positions point down (+1), odd positions point up (-1); the line starts
					// 8 units from the satellite.
					int first = (i % 2) == 0 ? 1 : -1;
					int len = 45 + 31 * (middle - i / 2);
					formGraphics.DrawLine(print ? Pens.DarkGray : s_PointerLinePen, xI, yI + first * 8, xI, yI + first * len);

					string sat_name = sNameArr[lind];

					formGraphics.DrawString(sat_name, s_FontCourier, print ? Brushes.Black : Brushes.DarkKhaki, xI - zoom - 3, yI - first * zoom + first * (len + 12) - 8);
				}
			}
		}

		private static Pen s_PointerLinePen = new Pen(Color.FromArgb(68, 22, 90));
		private static Font s_FontCourier = new Font("Courier New", 8);
		private static Font s_FontCourierTitle = new Font("Courier New", 12, FontStyle.Bold);

		/// <summary>
		/// Params map from the caller as ringFlat→num, ringXC→num3, ringYC→num35, rad→num36; num35
		/// and num36 are the centre x and y. num3 is then reused as the previous point's radius.
		/// </summary>
		private static void DrawRings(Graphics formGraphics, int numRings, float[] dringArr, int planet, double a, double d, float num, float num3, float num35, float num36)
		{
			ArrayList Coord = new System.Collections.ArrayList();

			var ringColor1 = new Pen(Color.Black);      // planet
			float prevX = 0f;
			float prevY = 0f;

			// Ring 0 is drawn black and rings 1..numRings olive, so dringArr needs numRings + 1
			// entries.
			for (int i = 0; i <= numRings; i++)
			{
				if (i == 0)
					ringColor1.Color = Color.Black;
				else
					ringColor1.Color = Color.Olive;

				Coord.Clear();
				// Samples every 4 degrees from 0 to 360 inclusive, 91 points per ring, closing the
				// ellipse.
				for (int j = 0; j <= 360; j = j + 4)
				{
					float x = dringArr[i] * num;
					// 57.29577951308232 is degrees per radian; z is foreshortened by sin(a),
					// flattening the circle into an ellipse.
					float y = (float)(x * System.Math.Cos(j / 57.29577951308232));
					float z = (float)(x * System.Math.Sin(j / 57.29577951308232) * System.Math.Sin(a));

					float r = (float)System.Math.Sqrt(y * y + z * z);

					// Rotates the point by angle d about the centre (num35, num36).
					float px = (float)(num35 - y * System.Math.Cos(d) - z * System.Math.Sin(d));
					float py = (float)(num36 - z * System.Math.Cos(d) + y * System.Math.Sin(d));

					// & binds tighter than |: a point is kept if it and the previous point lie
					// outside radius num, if j is past 180, or at the start of any ring after the
					// first. The j ≤ 180 half is hidden inside radius num.
					if (r > num & num3 > num | j > 180 | j == 0 & i > 0)
					{
						Coord.Add(new PointF(px, py));
					}
					else
					{
						if (r > num & num3 <= num)
						{
							// Fraction along the segment where the radius equals num. With prev 8,
							// r 12, num 10, f = 0.5, so the cut point is the midpoint.
							float f = (num - num3) / (r - num3);
							Coord.Add(new PointF(prevX + f * (px - prevX), prevY + f * (py - prevY)));
							Coord.Add(new PointF(px, py));
						}

						// Entering the hidden zone: add the cut point, draw the arc gathered so
						// far, and start a new one.
						if (r <= num & num3 > num)
						{
							float f = (num - num3) / (r - num3);
							Coord.Add(new PointF(prevX + f * (px - prevX), prevY + f * (py - prevY)));
							if (Coord.Count > 1)
							{
								var pixArr = (PointF[]) Coord.ToArray(Coord[0].GetType());
								formGraphics.DrawLines(ringColor1, pixArr);
							}
							Coord.Clear();
						}
					}
					prevX = px;
					prevY = py;
					// Keeps this radius as the "previous" value for the next step's crossing
					// tests.
					num3 = r;
				}

				// Draws whatever arc is still open after the last angle.
				if (Coord.Count > 1)
				{
					var pixArr = (PointF[])Coord.ToArray(Coord[0].GetType());
					formGraphics.DrawLines(ringColor1, pixArr);
				}
			}
		}

		private void btnPrint_Click(object sender, EventArgs e)
		{
			if (printDialog.ShowDialog(this) == DialogResult.OK)
			{
				// Copies the chosen printer so Print sends the page there; cancelling the dialog
				// prints nothing.
				printDocument.PrinterSettings = printDialog.PrinterSettings;
				printDocument.Print();
			}
		}

		private void printDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			// Uses the panel size as bounds, so the planet view keeps its on-screen coordinates on
			// paper.
			PrintPlanetView(e.Graphics, true, pnlDrawing.Width, pnlDrawing.Height);

			var timeMid = m_Handler.m_T4;
			// Mid-event time in decimal hours; 14:30:36 gives 14 + 0.5 + 0.01 = 14.51.
			double argEventTime = (double)timeMid.Hour + timeMid.Minute / 60.0 + timeMid.Second / 3600.0;
			// m_MaxDur divided by 60; e.g. 90 becomes 1.5.
			double argMaxDurSec = m_Handler.m_MaxDur / 60.0;

			m_Handler.DrawGraphic(e.Graphics, m_Handler.GetPlotData(), 740, 65, argEventTime, argMaxDurSec, m_Handler.CaptionText, m_Planet, 10, 600, true, true);

			string s = m_Handler.CaptionText + string.Format(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.TitleSecondPart"), m_Handler.m_T4.ToString("dd MMM yyyy HH:mm:ss"));
			SizeF size = e.Graphics.MeasureString(s, s_FontCourierTitle);
			// Centres the title across the page width at y 10.
			e.Graphics.DrawString(s, s_FontCourierTitle,
				Brushes.Black, (e.PageBounds.Width - size.Width) / 2, 10);

			// Labels are drawn at x 800 and values at x 950, with rows 20 units apart.
			e.Graphics.DrawString(m_Handler.m_PlanetName, s_FontCourier, Brushes.Black, 800, 60);
			e.Graphics.DrawString(m_Handler.m_MagPlanet.ToString("0.0") + " " + LanguageManagerFactory.LanguageManager.GetString("m"), s_FontCourier, Brushes.Black, 950, 60);

			e.Graphics.DrawString(m_Handler.m_Sat1Name, s_FontCourier, Brushes.Black, 800, 80);
			e.Graphics.DrawString(m_Handler.m_Mag1.ToString("0.0") + " " + LanguageManagerFactory.LanguageManager.GetString("m"), s_FontCourier, Brushes.Black, 950, 80);

			e.Graphics.DrawString(m_Handler.m_Sat2Name, s_FontCourier, Brushes.Black, 800, 100);
			e.Graphics.DrawString(m_Handler.m_Mag2.ToString("0.0") + " " + LanguageManagerFactory.LanguageManager.GetString("m"), s_FontCourier, Brushes.Black, 950, 100);

			e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.txtMagnitudeDrop"), s_FontCourier, Brushes.Black, 800, 120);
			e.Graphics.DrawString(m_Handler.m_MagDrop.ToString("0.0") + " " + LanguageManagerFactory.LanguageManager.GetString("m"), s_FontCourier, Brushes.Black, 950, 120);

			e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.txtEventType"), s_FontCourier, Brushes.Black, 800, 140);
			e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.Type." + m_Handler.m_SubType), s_FontCourier, Brushes.Black, 950, 140);

			e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.txtSeparFromPlanet"), s_FontCourier, Brushes.Black, 800, 160);
			e.Graphics.DrawString(m_Handler.m_PlSepar.ToString("0.0") + "\"", s_FontCourier, Brushes.Black, 950, 160);

			e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.txtPlanetDiameter"), s_FontCourier, Brushes.Black, 800, 180);
			e.Graphics.DrawString(m_Handler.m_PlDia.ToString("0.0") + "\"", s_FontCourier, Brushes.Black, 950, 180);

			e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.txtRA"), s_FontCourier, Brushes.Black, 800, 240);
			e.Graphics.DrawString(AstroConvert.ToStringValue(m_Handler.m_RA, "HHh MMm SS.Ts"), s_FontCourier, Brushes.Black, 950, 240);

			e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.txtDecl"), s_FontCourier, Brushes.Black, 800, 260);
			e.Graphics.DrawString(AstroConvert.ToStringValue(m_Handler.m_DE, "+DD° MM' SS\""), s_FontCourier, Brushes.Black, 950, 260);

			double qq, zz;
			// m_RA is formatted as hours, so multiplying by 15 gives degrees; qq and zz are
			// printed as altitude and azimuth.
			xephem.AltAzCoords(m_Handler.m_RA * 15, m_Handler.m_DE,
				OWConfig.Instance.ObserverSiteLatitude, OWConfig.Instance.ObserverSiteLongitude, 
				m_Handler.m_EventTimeFrom, out qq, out zz);
			e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.txtAltitude"), s_FontCourier, Brushes.Black, 800, 280);
			e.Graphics.DrawString(qq.ToString("0") + "°", s_FontCourier, Brushes.Black, 950, 280);

			e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.txtAzimuth"), s_FontCourier, Brushes.Black, 800, 300);
			e.Graphics.DrawString(zz.ToString("0") + "° (" + OWConfig.Instance.GetStarDirection(zz, true) + ")", s_FontCourier, Brushes.Black, 950, 300);

			// Vertical cursor for the contact-time rows; each row only advances it when its time
			// is set, so missing contacts leave no gaps.
			int xz = 600;
			if (m_Handler.m_T1 != DateTime.MinValue)
			{
				e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.txtPenumbralStart"), s_FontCourier, Brushes.Black, 800, xz);
				e.Graphics.DrawString(m_Handler.m_T1.ToString("HH:mm:ss") + " " + LanguageManagerFactory.LanguageManager.GetString("UT"), s_FontCourier, Brushes.Black, 950, xz);
				xz = xz + 20;
			}

			if (m_Handler.m_T2 != DateTime.MinValue)
			{
				e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.txtPartialStart"), s_FontCourier, Brushes.Black, 800, xz);
				e.Graphics.DrawString(m_Handler.m_T2.ToString("HH:mm:ss") + " " + LanguageManagerFactory.LanguageManager.GetString("UT"), s_FontCourier, Brushes.Black, 950, xz);
				xz = xz + 20;
			}

			if (m_Handler.m_T3 != DateTime.MinValue)
			{
				e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.txtTotalStart"), s_FontCourier, Brushes.Black, 800, xz);
				e.Graphics.DrawString(m_Handler.m_T3.ToString("HH:mm:ss") + " " + LanguageManagerFactory.LanguageManager.GetString("UT"), s_FontCourier, Brushes.Black, 950, xz);
				xz = xz + 20;
			}

			if (m_Handler.m_T4 != DateTime.MinValue)
			{
				e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.txtMidTime"), s_FontCourier, Brushes.Black, 800, xz);
				e.Graphics.DrawString(m_Handler.m_T4.ToString("HH:mm:ss") + " " + LanguageManagerFactory.LanguageManager.GetString("UT"), s_FontCourier, Brushes.Black, 950, xz);
				xz = xz + 20;
			}

			if (m_Handler.m_T5 != DateTime.MinValue)
			{
				e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.txtTotalEnd"), s_FontCourier, Brushes.Black, 800, xz);
				e.Graphics.DrawString(m_Handler.m_T5.ToString("HH:mm:ss") + " " + LanguageManagerFactory.LanguageManager.GetString("UT"), s_FontCourier, Brushes.Black, 950, xz);
				xz = xz + 20;
			}

			if (m_Handler.m_T6 != DateTime.MinValue)
			{
				e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.txtPartialEnd"), s_FontCourier, Brushes.Black, 800, xz);
				e.Graphics.DrawString(m_Handler.m_T6.ToString("HH:mm:ss") + " " + LanguageManagerFactory.LanguageManager.GetString("UT"), s_FontCourier, Brushes.Black, 950, xz);
				xz = xz + 20;
			}

			if (m_Handler.m_T7 != DateTime.MinValue)
			{
				e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.txtPenumbralEnd"), s_FontCourier, Brushes.Black, 800, xz);
				e.Graphics.DrawString(m_Handler.m_T7.ToString("HH:mm:ss") + " " + LanguageManagerFactory.LanguageManager.GetString("UT"), s_FontCourier, Brushes.Black, 950, xz);
				xz = xz + 20;
			}

			// An extra 20 units separates the duration row from the contact times.
			xz = xz + 20;
			e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.11"), s_FontCourier, Brushes.Black, 800, xz);
			// The cast drops fractional seconds; 135.7 gives 2 min 15 sec with the {0} {2} {1} {3}
			// format.
			int secd = (int)m_Handler.m_MaxDur;
			int id1 = secd / 60;
			int id2 = secd % 60;
			if (id1 > 0)
				e.Graphics.DrawString(String.Format("{0} {2} {1} {3}", id1, id2, LanguageManagerFactory.LanguageManager.GetString("min"), LanguageManagerFactory.LanguageManager.GetString("sec")), s_FontCourier, Brushes.Black, 950, xz);
			else
				e.Graphics.DrawString(string.Format("{0} {1}", id2, LanguageManagerFactory.LanguageManager.GetString("sec")), s_FontCourier, Brushes.Black, 950, xz);

			xz = xz + 20;
			e.Graphics.DrawString(LanguageManagerFactory.LanguageManager.GetString("SatInfoPrint.txtErrorInTime"), s_FontCourier, Brushes.Black, 800, xz);
			// Below 90 seconds the error is shown in whole seconds, otherwise in minutes; 150
			// prints as 2.5 min.
			if (m_Handler.ErrorInTime < 90)
				e.Graphics.DrawString(m_Handler.ErrorInTime.ToString("0") + " " + LanguageManagerFactory.LanguageManager.GetString("sec"), s_FontCourier, Brushes.Black, 950, xz);
			else
				e.Graphics.DrawString((m_Handler.ErrorInTime / 60).ToString("0.0") + " " + LanguageManagerFactory.LanguageManager.GetString("min"), s_FontCourier, Brushes.Black, 950, xz);
		}

		private void printDocument_QueryPageSettings(object sender, System.Drawing.Printing.QueryPageSettingsEventArgs e)
		{
			// Raised before each page is printed, so every page is landscape.
			e.PageSettings.Landscape = true;	
		}
	}
}
