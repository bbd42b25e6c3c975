/*
 * Paints the colour path bar for the selected occultation event, a small moon-phase disc in the
 * details panel, and handles the online-map link. pnlColorPath_Paint picks its drawing from what
 * pnlColorPath.Tag holds: an IEventEntryHandler draws its own bar, while a KeyValuePair of
 * EventEntry and PathDistances drives a drawing in kilometres converted to pixels around the
 * panel's horizontal centre. The PolygonPoints overloads turn those kilometre half-widths into
 * closed rectangles about that centre, and DrawLegend writes a key below the midline. The paint
 * pass reads the shared m_CurrentFilter, m_CurrentEvent and m_SubmittedPositions, and it refills
 * submittedPosCoor with click rectangles and tooltip texts, so that map always reflects the most
 * recent paint.
 */
#define COMPETITION_PUBLIC

using System;
using System.Text;
using System.Xml.XPath;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using AlriLin.Core.Events;
using OccultWatcher.Config;
using static OccultWatcher.Math.PathInterpolator;
using OccultWatcher.Planning;
using OccultWatcher.Feeds;
using Shared.Notification;
using OccultWatcher.SDK;
using System.Collections.Generic;
using AlriLin.Core;
using Microsoft.Win32;
using System.Web;
using System.Security.Cryptography;
using OccultWatcher.Config.Translations;
using System.Drawing.Drawing2D;
using OccultWatcher.Core.Events;
using OccultWatcher.Core;

namespace OccultWatcher {
	public partial class Occultations : UserControl, INotificationReceiver {

		/// <summary>
		/// Draws through a fresh Graphics from pnlColorPath.CreateGraphics rather than e.Graphics,
		/// and the using blocks dispose it. When Tag is null or holds neither of the two handled
		/// types, nothing is painted.
		/// </summary>
		private void pnlColorPath_Paint(object sender, PaintEventArgs e) {
            // Order matters here: background first, then the handler's bar, then the border last
            // so the bar cannot cover the frame.
            if (pnlColorPath.Tag != null && pnlColorPath.Tag is IEventEntryHandler)
            {
                using (Graphics gfx = pnlColorPath.CreateGraphics())
                {
                    //fill background
                    gfx.FillPolygon(Brushes.Ivory, new Point[] { 
                        new Point(0, 0),
                        new Point(0, pnlColorPath.Height),
                        new Point(pnlColorPath.Width, pnlColorPath.Height),
                        new Point(pnlColorPath.Width, 0),
                        new Point(0, 0)
                    });
                    (pnlColorPath.Tag as IEventEntryHandler).DrawBar(gfx, pnlColorPath.Width, pnlColorPath.Height);
                    // Width - 1 and Height - 1 because GDI+ DrawRectangle covers the right and
                    // bottom edge pixels too, so a full-size rectangle would put those edges
                    // outside the panel.
                    gfx.DrawRectangle(Pens.Black, 0, 0, pnlColorPath.Width - 1, pnlColorPath.Height - 1);
                }
            }
            else if (pnlColorPath.Tag != null && pnlColorPath.Tag is KeyValuePair<EventEntry, PathDistances>)
            {
                string sKm = OccultWatcher.Config.OWConfig.Instance.UseImperialSystem ? LanguageManagerFactory.LanguageManager.GetString("miles") : LanguageManagerFactory.LanguageManager.GetString("km");

                // Multiplier for the tick spacing below; with 1 the grey ticks fall every 100 km.
                double kmPerMinorTick = 1;

                // Tag holds the event and its distances as a pair; the key and the value are
                // unpacked separately.
                PathDistances pathDists = ((KeyValuePair<AlriLin.Core.Events.EventEntry, PathDistances>)(pnlColorPath.Tag)).Value;
                EventEntry currentEvt = ((KeyValuePair<EventEntry, PathDistances>)(pnlColorPath.Tag)).Key;

                // True when the event's most reliable prediction is the event itself (same
                // DataEntryId); when false, a second prediction strip may be drawn below the
                // midline.
                bool hasPrediction = currentEvt.MostReliablePrediction.DataEntryId == currentEvt.DataEntryId;

                // Path and sigma are full widths in km; they are halved wherever a half-width from
                // the centre line is needed.
                double pathInKm = pathDists.ClosestEntry.PathWidthOldOrFP;
                double sigmaInKm = pathDists.ClosestEntry.Sigma1WidthOldOrFP;

                bool isTenPathWide = m_CurrentFilter.ConsiderTenPaths;

                // limitSizeInkm is one of three candidates for the scale computed just below, and
                // it stays 0 for any other LimitType. Example: path 50 km and sigma 80 km give
                // 1050 km for TenPaths and 1130 km for TenPathsSigma. The scale is the panel width
                // divided by the largest of: twice the absolute central distance (NaN counts as 0)
                // plus half a path, this limit, and path + 3·(sigma − path) + path/2. With width
                // 600, no limit type, distance 100 km, path 50 and sigma 80, the candidates are
                // 225, 0 and 165, giving 600 / 225 ≈ 2.667 px per km.
                double limitSizeInkm = 0;
                if (m_CurrentFilter.LimitType == LimitType.TenPaths)
                {
                    limitSizeInkm = 21 * pathInKm;
                }
                else if (m_CurrentFilter.LimitType == LimitType.TenPathsSigma)
                {
                    limitSizeInkm = 21 * pathInKm + sigmaInKm;
                }
                //carefully, shift of path is not considered yet
                double pixelWidthPerKm = pnlColorPath.Width / System.Math.Max(
                    2 * (double.IsNaN(pathDists.CentralDistanceSigned) ? 0 : System.Math.Abs(pathDists.CentralDistanceSigned)) + pathInKm / 2,
                    System.Math.Max(limitSizeInkm, pathInKm + 3 * (sigmaInKm - pathInKm) + pathInKm / 2));
                //last condition is for blue bar, very long shadows

                //start drawing
                using (Graphics gfx = this.pnlColorPath.CreateGraphics())
                {
                    //fill background
                    gfx.FillPolygon(Brushes.Ivory, new Point[] { 
                        new Point(0, 0),
                        new Point(0, this.pnlColorPath.Height),
                        new Point(this.pnlColorPath.Width, this.pnlColorPath.Height),
                        new Point(this.pnlColorPath.Width, 0),
                        new Point(0, 0)
                    });

                    // Half-width sigma/2 gives the 1-sigma band. In the ten-path branch it is
                    // filled only when drawTenPathLinesDistinct is set; otherwise it is always
                    // filled.
                    Point[] sigmaPoints = this.PolygonPoints(sigmaInKm / 2, pixelWidthPerKm);
                    if (isTenPathWide)
                    {
                        // Half-width of ten paths on each side of the centre; the LimitType
                        // branches below may replace it.
                        Point[] tenPathsMaxSigmaPoints = this.PolygonPoints(pathInKm * 10, pixelWidthPerKm);
                        bool drawTenPathLinesDistinct = false;
                        if (m_CurrentFilter.LimitType == LimitType.TenPaths)
                        {
                            tenPathsMaxSigmaPoints = this.PolygonPoints(pathInKm * 10, pixelWidthPerKm);
                            // Ten-path edge lines are drawn only when twenty paths fit inside the
                            // sigma width. Example: path 3 km and sigma 80 km give 60 < 80, which
                            // is true.
                            drawTenPathLinesDistinct = (pathInKm * 20) < sigmaInKm;
                        }
                        else if (m_CurrentFilter.LimitType == LimitType.TenPathsSigma)
                        {
                            // With TenPathsSigma the ten-path extent grows by half a sigma on each
                            // side, and the distinct lines are never drawn.
                            tenPathsMaxSigmaPoints = this.PolygonPoints(pathInKm * 10 + sigmaInKm / 2, pixelWidthPerKm);
                            drawTenPathLinesDistinct = false;
                        }

                        if (drawTenPathLinesDistinct)
                        {
                            gfx.FillPolygon(OWConfig.Instance.CurrentColorScheme.SigmaRedBrush, sigmaPoints);
                            // Points 0 and 1 form the left edge of the rectangle and points 2 and
                            // 3 the right edge, as built by PolygonPoints. The left line is nudged
                            // one pixel further left.
                            gfx.DrawLine(Pens.MistyRose, tenPathsMaxSigmaPoints[0].X - 1, tenPathsMaxSigmaPoints[0].Y, tenPathsMaxSigmaPoints[1].X - 1, tenPathsMaxSigmaPoints[1].Y);
                            gfx.DrawLine(Pens.MistyRose, tenPathsMaxSigmaPoints[2].X, tenPathsMaxSigmaPoints[2].Y, tenPathsMaxSigmaPoints[3].X, tenPathsMaxSigmaPoints[3].Y);
                        }
                    }
                    else
                    {
                        gfx.FillPolygon(OWConfig.Instance.CurrentColorScheme.SigmaRedBrush, sigmaPoints);
                    }
                    // The shadow is filled after the sigma band, so blue covers red inside the
                    // path.
                    Point[] pathPoints = this.PolygonPoints(pathInKm / 2, pixelWidthPerKm);
                    gfx.FillPolygon(OWConfig.Instance.CurrentColorScheme.ShadowBlueBrush, pathPoints);

                    // Half of the extra width that sigma has beyond the path. The two red line
                    // pairs sit at 2× and 3× this amount plus half a path from the centre.
                    // Example: path 50 and sigma 80 give 15 km, so the lines sit at 55 km and 70
                    // km; at 2.667 px per km these become 146 px and 186 px after truncation. The
                    // lines cover only the upper half of the panel.
                    double each2Sigama = (sigmaInKm - pathInKm) / 2;
                    int sigmaOneLineStep = (int)((2 * each2Sigama + pathInKm / 2) * pixelWidthPerKm);
                    int sigmaTwoLineStep = (int)((3 * each2Sigama + pathInKm / 2) * pixelWidthPerKm);
                    gfx.DrawLine(OWConfig.Instance.CurrentColorScheme.SigmaRedPen, pnlColorPath.Width / 2 - sigmaOneLineStep, 0, pnlColorPath.Width / 2 - sigmaOneLineStep, pnlColorPath.Height / 2);
                    gfx.DrawLine(OWConfig.Instance.CurrentColorScheme.SigmaRedPen, pnlColorPath.Width / 2 + sigmaOneLineStep, 0, pnlColorPath.Width / 2 + sigmaOneLineStep, pnlColorPath.Height / 2);
                    gfx.DrawLine(OWConfig.Instance.CurrentColorScheme.SigmaRedPen, pnlColorPath.Width / 2 - sigmaTwoLineStep, 0, pnlColorPath.Width / 2 - sigmaTwoLineStep, pnlColorPath.Height / 2);
                    gfx.DrawLine(OWConfig.Instance.CurrentColorScheme.SigmaRedPen, pnlColorPath.Width / 2 + sigmaTwoLineStep, 0, pnlColorPath.Width / 2 + sigmaTwoLineStep, pnlColorPath.Height / 2);

                    //Draw staions from predictions

                    if (OWConfig.Instance.UseOldStyleGroupByFeedMode && !hasPrediction && currentEvt.PathDistances != null && currentEvt.PathDistances is PathDistances)
                    {
                        //prediction of feed content with higher priority
                        PathDistances pDist = (PathDistances)currentEvt.PathDistances;
                        //scale for newly drawn bar
                        double yScaleFactor = 1;
                        // The scale factor comes from the prediction only when the event has no
                        // Occelmnts of its own but its most reliable prediction does; otherwise it
                        // stays 1.
                        if (currentEvt.Occelmnts == null && currentEvt.MostReliablePrediction.Occelmnts != null)
                        {
                            //in case we have actuall guess in pred instaed of asteroid predictions, apply scale factor!
                            yScaleFactor = currentEvt.MostReliablePrediction.Occelmnts.VerticalScaleFactor;
                        }

                        // The prediction's widths are multiplied by the same factor so that they
                        // fit the bar's scale.
                        double pathInKmOfPrediction = pDist.ClosestEntry.PathWidthOldOrFP * yScaleFactor;
                        double sigmaInKmOfPrediciton = pDist.ClosestEntry.Sigma1WidthOldOrFP * yScaleFactor;

                        // Without the event's Occelmnts, the offset is the scaled difference of
                        // on-Earth distances; with them, it is the unscaled difference of central
                        // FP distances. A positive value shifts the strip to the right.
                        double centerDiffInKm = currentEvt.Occelmnts == null ?
                            (pDist.ClosestEntry.OnEarthDistance - pathDists.ClosestEntry.OnEarthDistance) * yScaleFactor :
                            pDist.ClosestEntry.CentralFPDistance - pathDists.ClosestEntry.CentralFPDistance;

                        // The prediction strip occupies the band from Height/2 + 1 to Height/2 +
                        // 5, just under the midline, and is shifted by centerDiffInKm. Sigma is
                        // filled first, then the path over it, matching the main bar.
                        Point[] upSigmaPoints = this.PolygonPoints(sigmaInKmOfPrediciton / 2, centerDiffInKm, pixelWidthPerKm, pnlColorPath.Height / 2 + 1, pnlColorPath.Height / 2 + 5);
                        gfx.FillPolygon(OWConfig.Instance.CurrentColorScheme.SigmaRedBrush, upSigmaPoints);
                        Point[] upPathPoints = this.PolygonPoints(pathInKmOfPrediction / 2, centerDiffInKm, pixelWidthPerKm, pnlColorPath.Height / 2 + 1, pnlColorPath.Height / 2 + 5);
                        gfx.FillPolygon(OWConfig.Instance.CurrentColorScheme.ShadowBlueBrush, upPathPoints);

                        // These three lines outline the prediction's sigma extent as a bracket:
                        // two verticals at the sigma edges and a base line at Height/2 + 5.
                        gfx.DrawLine(OWConfig.Instance.CurrentColorScheme.StationsPen, pnlColorPath.Width / 2 + (float)((centerDiffInKm - sigmaInKmOfPrediciton / 2) * pixelWidthPerKm), pnlColorPath.Height / 2 + 1, pnlColorPath.Width / 2 + (float)((centerDiffInKm - sigmaInKmOfPrediciton / 2) * pixelWidthPerKm), pnlColorPath.Height / 2 + 5);
                        gfx.DrawLine(OWConfig.Instance.CurrentColorScheme.StationsPen, pnlColorPath.Width / 2 + (float)((centerDiffInKm + sigmaInKmOfPrediciton / 2) * pixelWidthPerKm), pnlColorPath.Height / 2 + 1, pnlColorPath.Width / 2 + (float)((centerDiffInKm + sigmaInKmOfPrediciton / 2) * pixelWidthPerKm), pnlColorPath.Height / 2 + 5);
                        gfx.DrawLine(OWConfig.Instance.CurrentColorScheme.StationsPen, pnlColorPath.Width / 2 + (float)((centerDiffInKm - sigmaInKmOfPrediciton / 2) * pixelWidthPerKm), pnlColorPath.Height / 2 + 5, pnlColorPath.Width / 2 + (float)((centerDiffInKm + sigmaInKmOfPrediciton / 2) * pixelWidthPerKm), pnlColorPath.Height / 2 + 5);
                        // The green centre mark runs from 2 px above the midline to 4 px below it,
                        // so it crosses the gray midline.
                        gfx.DrawLine(OWConfig.Instance.CurrentColorScheme.CenralLineGreenPen, pnlColorPath.Width / 2 + (float)(centerDiffInKm * pixelWidthPerKm), pnlColorPath.Height / 2 - 2, pnlColorPath.Width / 2 + (float)(centerDiffInKm * pixelWidthPerKm), pnlColorPath.Height / 2 + 4);

                        // The script name is centred horizontally on the strip's centre and placed
                        // just under the strip.
                        string txt = "[" + currentEvt.ScriptName + "]";
                        SizeF sizeAstDescr = gfx.MeasureString(txt, myFontSmall);
                        gfx.DrawString(txt, myFontSmall, Brushes.Black, (float)(pnlColorPath.Width / 2 + centerDiffInKm * pixelWidthPerKm) - sizeAstDescr.Width / 2.0f, pnlColorPath.Height / 2 + 6);

                    }


                    // The time comes from m_CurrentEvent, not from the event in Tag, and is
                    // compared against the current UTC time.
                    DateTime slctEventTime = this.m_CurrentEvent.DateTimeTo;
                    bool isTimeInFuture = slctEventTime.CompareTo(System.DateTime.Now.ToUniversalTime()) > 0;
                    // Draws the weather background at most once. The first position whose cloud
                    // forecast lies in 0..10 triggers the fill and the break stops the loop. The
                    // fill spans x 1 to Width - 1 and y 1 to Height/10, inside the border.
                    if (m_SubmittedPositions != null && OWConfig.Instance.ShowCloudCoverWithColours)
                    {
                        if (isTimeInFuture)
                        {


                            foreach (SubmittedPossion pos in m_SubmittedPositions)
                            {
                                if (pos.CloudCoverForecast >= 0 && pos.CloudCoverForecast <= 10)
                                {
                                    //if first is found, fil background with lightblue, furhter code only draws vertical lines
                                    gfx.FillPolygon(OWConfig.Instance.CurrentColorScheme.WeatherBackgroundBrush, new Point[] { 
												new Point(1, 1),
												new Point(1, this.pnlColorPath.Height / 10),
												new Point(this.pnlColorPath.Width - 1, this.pnlColorPath.Height / 10),
												new Point(this.pnlColorPath.Width - 1, 1),
												new Point(1, 1)
									});
                                    break;
                                }
                            }
                        }
                    }

                    //Drawing station (legal) bar
                    gfx.DrawLine(OWConfig.Instance.CurrentColorScheme.CenralLineGreenPen, pnlColorPath.Width / 2, 0, pnlColorPath.Width / 2, pnlColorPath.Height / 2);
                    // The observer marker is drawn only when a signed central distance is known;
                    // NaN skips it entirely.
                    if (!double.IsNaN(pathDists.CentralDistanceSigned))
                    {
                        // Example: width 600, 2.667 px per km and distance -40 km give 300 +
                        // (int)(-106.67) = 194. The cast truncates toward zero.
                        int cenitalSignedX = (pnlColorPath.Width / 2) + (int)(pixelWidthPerKm * pathDists.CentralDistanceSigned);

                        //draw bar on indicator
                        gfx.DrawLine(Pens.Black, cenitalSignedX, 0, cenitalSignedX, pnlColorPath.Height / 2);
                        // The flanking pairs get shorter as they move outward (a quarter, then an
                        // eighth of the height), which tapers the marker. DrawLegend repeats the
                        // same shape for its key.
                        gfx.DrawLine(Pens.Black, cenitalSignedX + 1, pnlColorPath.Height / 8, cenitalSignedX + 1, 3 * pnlColorPath.Height / 8);
                        gfx.DrawLine(Pens.Black, cenitalSignedX - 1, pnlColorPath.Height / 8, cenitalSignedX - 1, 3 * pnlColorPath.Height / 8);
                        gfx.DrawLine(Pens.Black, cenitalSignedX + 2, 3 * pnlColorPath.Height / 16, cenitalSignedX + 2, 5 * pnlColorPath.Height / 16);
                        gfx.DrawLine(Pens.Black, cenitalSignedX - 2, 3 * pnlColorPath.Height / 16, cenitalSignedX - 2, 5 * pnlColorPath.Height / 16);
                    }

                    //stick of angluar shadow oriented with Earth.
                    for (int i = -30; i < 31; i++)
                    {
                        // Ticks run for i from -30 to 30, 61 in all, at 100·kmPerMinorTick km
                        // spacing. Every fifth one, including the centre, is 3 px tall and the
                        // rest are 2 px. Ticks beyond the panel edges are clipped by GDI+.
                        gfx.DrawLine(Pens.Gray, pnlColorPath.Width / 2 - (int)(pixelWidthPerKm * 100 * kmPerMinorTick * i), pnlColorPath.Height / 2, pnlColorPath.Width / 2 - (int)(pixelWidthPerKm * 100 * kmPerMinorTick * i), pnlColorPath.Height / 2 + (i % 5 == 0 ? 3 : 2));
                    }

                    // Legend starts 12 px from the left edge, below the midline.
                    DrawLegend(gfx, 12);

                    // Border and midline come after all the fills so they stay visible on top.
                    gfx.DrawRectangle(Pens.Black, 0, 0, pnlColorPath.Width - 1, pnlColorPath.Height - 1);
                    gfx.DrawLine(Pens.Gray, 0, pnlColorPath.Height / 2, pnlColorPath.Width, pnlColorPath.Height / 2);

                    // submittedPosCoor is cleared before refilling, so its click areas match only
                    // what this paint drew.
                    if (m_SubmittedPositions != null)
                    {
                        submittedPosCoor.Clear();
                        //Draw already submitted time indications
                        foreach (SubmittedPossion pos in m_SubmittedPositions)
                        {
                            // Positions without an FP distance get no tick and no click area.
                            if (!double.IsNaN(pos.DistanceFP))
                            {
                                int posOnbar = pnlColorPath.Width / 2 + (int)(pixelWidthPerKm * pos.DistanceFP);

                                Pen outPen = OWConfig.Instance.CurrentColorScheme.StationsPen;
                                string addText = string.Empty;
                                // ReportedStatus chooses the pen and the tooltip suffix. 4 is
                                // positive, with the duration formatted in. 1 is a miss. 2 or 3 is
                                // clouded or failed. 5 is failed, with an optional comment. 6
                                // keeps the stations pen. Any other status shows weather only for
                                // future events whose four forecasts are all set (not -1).
                                if (pos.ReportedStatus == 4)
                                {
                                    outPen = OWConfig.Instance.CurrentColorScheme.ReportedPositivePen;
                                    addText = "\r\n[" + string.Format(LanguageManagerFactory.LanguageManager.GetString("txtObservedOccultation"), pos.ReportedDuration) + "]";
                                }
                                else if (pos.ReportedStatus == 1)
                                {
                                    outPen = OWConfig.Instance.CurrentColorScheme.ReportedMissPen;
                                    addText = "\r\n[" + LanguageManagerFactory.LanguageManager.GetString("txtObservedAMiss") + "]";
                                }
                                else if (pos.ReportedStatus == 2 || pos.ReportedStatus == 3)
                                {
                                    outPen = OWConfig.Instance.CurrentColorScheme.ReportedFailedPen;
                                    addText = "\r\n[" + LanguageManagerFactory.LanguageManager.GetString("txtWasCloudedOrFailed") + "]";

                                }
                                else if (pos.ReportedStatus == 5)
                                {
                                    outPen = OWConfig.Instance.CurrentColorScheme.ReportedFailedPen;
                                    // Status 5 opens the bracket here and closes it after the
                                    // optional comment, giving "[text - comment]" or "[text]".
                                    addText = "\r\n[" + LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.cbReportStatus.4");
                                    if (!string.IsNullOrEmpty(pos.ReportedComment))
                                        addText += " - " + pos.ReportedComment;
                                    addText += "]";

                                }
								else if (pos.ReportedStatus == 6)
								{
									addText = "\r\n[" + LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.cbReportStatus.5") + "]";
								}
                                else if (isTimeInFuture && pos.AirTempForecast != -1 && pos.CloudCoverForecast != -1 && pos.WindForecast != -1 && pos.LiftedIndexForecast != -1)
                                {
                                    if (OWConfig.Instance.ShowCloudCoverWithColours)
                                    {
                                        // The cloud-cover pen replaces the stations pen only when
                                        // colour display is enabled; the forecast text is added
                                        // either way.
                                        outPen = ColorScheme.GetPenForCloudCover(pos.CloudCoverForecast);
                                    }

                                    string thunderstorm = LanguageManagerFactory.LanguageManager.GetString("txtStableWeather");
                                    // A lifted index of 0–1 is highly unstable and 2–3 is
                                    // unstable. Every other value, including negatives, keeps the
                                    // stable text.
                                    if (pos.LiftedIndexForecast <= 1 && pos.LiftedIndexForecast >= 0)
                                    {
                                        thunderstorm = LanguageManagerFactory.LanguageManager.GetString("txtHighlyUnstableWeather");
                                    }
                                    else if (pos.LiftedIndexForecast <= 3 && pos.LiftedIndexForecast >= 2)
                                    {
                                        thunderstorm = LanguageManagerFactory.LanguageManager.GetString("txtUnstableWeather");

                                    }
                                    string translatedWeatherData = TranslateAirTempAndWindData(pos.AirTempForecast, pos.WindForecast);

                                    // Cloud cover is multiplied by 10 for display, so a forecast
                                    // of 7 shows as 70. Weather text uses braces, while reported
                                    // statuses use brackets.
                                    addText = "\r\n{" + String.Format(LanguageManagerFactory.LanguageManager.GetString("txtCloudCoverInfo"), pos.CloudCoverForecast * 10, thunderstorm, pos.WeatherForecastBy, translatedWeatherData) + "}";
                                }

                                {
                                    // The tick is three pixels wide and spans only the top tenth
                                    // of the panel.
                                    gfx.DrawLine(outPen, posOnbar, 0, posOnbar, pnlColorPath.Height / 10);
                                    gfx.DrawLine(outPen, posOnbar + 1, 0, posOnbar + 1, pnlColorPath.Height / 10);
                                    gfx.DrawLine(outPen, posOnbar - 1, 0, posOnbar - 1, pnlColorPath.Height / 10);

                                    // The click area is 7 px wide, centred on the tick, and 3 px
                                    // taller than the tick so it also covers the own-position
                                    // stub.
                                    Rectangle clickArea = new Rectangle(posOnbar - 3, 0, 7, pnlColorPath.Height / 10 + 3);
                                    string tooltipStr = String.Format("({0}) {1}\r\n{2}",
                                        pos.PositionId, pos.SiteName, pos.ObserverName) + addText;

                                    if (pos.IsOwnPosition)
                                    {
                                        tooltipStr += "\r\n<" + LanguageManagerFactory.LanguageManager.GetString("GoogleMap.txtRightClickForMore") + ">";
                                    }
                                    // Rectangle compares by value, so positions that round to the
                                    // same pixel share one entry, and each gets its own tooltip in
                                    // that dictionary. Dictionary.Add throws if the same
                                    // SubmittedPossion is added twice to one rectangle.
                                    try
                                    {
                                        Dictionary<SubmittedPossion, string> es = submittedPosCoor[clickArea];
                                        es.Add(pos, tooltipStr);
                                        submittedPosCoor[clickArea] = es;
                                    }
                                    catch (KeyNotFoundException)
                                    {
                                        //for station above observation bar
                                        Dictionary<SubmittedPossion, string> es = new Dictionary<SubmittedPossion, string>();
                                        es.Add(pos, tooltipStr);
                                        submittedPosCoor.Add(clickArea, es);
                                    }

                                    // Own positions get a short black stub hanging below the
                                    // top-tenth line, with a longer centre line.
                                    if (pos.IsOwnPosition)
                                    {
                                        gfx.DrawLine(Pens.Black, posOnbar, pnlColorPath.Height / 10, posOnbar, pnlColorPath.Height / 10 + 5);
                                        gfx.DrawLine(Pens.Black, posOnbar + 1, pnlColorPath.Height / 10, posOnbar + 1, pnlColorPath.Height / 10 + 2);
                                        gfx.DrawLine(Pens.Black, posOnbar - 1, pnlColorPath.Height / 10, posOnbar - 1, pnlColorPath.Height / 10 + 2);
                                    }
                                }
                            }
                        }

                        // The separator under the station ticks is drawn only when there is a
                        // positions list.
                        gfx.DrawLine(OWConfig.Instance.CurrentColorScheme.StationsPen, 0, pnlColorPath.Height / 10, pnlColorPath.Width - 1, pnlColorPath.Height / 10);
                    }

                    //Observation bar side captions!
                    gfx.DrawString(OccultWatcher.Config.Translations.LanguageManagerFactory.LanguageManager.GetString("R"), myFontSmall, Brushes.Black,
                        pnlColorPath.Width - 9, pnlColorPath.Height / 2 + 1);

                    //check here event entry type, if it is FeedEntry use feed title
                    var feed = FeedManager.Instance.GetFeedByScriptName(this.m_CurrentEvent.ScriptName);
                    // The left caption adds the feed title when the current event's script name
                    // maps to a feed.
                    if (feed != null)
                    {
                        gfx.DrawString(OccultWatcher.Config.Translations.LanguageManagerFactory.LanguageManager.GetString("L") + " [" + feed.Title + "]", myFontSmall, Brushes.Black,
                           1, pnlColorPath.Height / 2 + 1);
                    }
                    else
                    {
                        gfx.DrawString(OccultWatcher.Config.Translations.LanguageManagerFactory.LanguageManager.GetString("L"), myFontSmall, Brushes.Black,
                           1, pnlColorPath.Height / 2 + 1);
                    }


                }
            }
		}

		/// <summary>
		/// Draws bar legend. Baseline is pnlColorPath.Height / 2 + 15
		/// </summary>
		/// <param name="g"></param>
		/// <param name="X">start: move</param>
		private void DrawLegend(Graphics g, int X) {
			// The legend row spans Height/2 + 17 to Height/2 + 27. X advances by fixed steps of
			// 60, 70, 80, 80 and 130 pixels, whatever the width of the translated labels. The
			// first entry repeats the observer marker's tapered shape.
			g.DrawLine(Pens.Black, X, pnlColorPath.Height / 2 + 17, X, pnlColorPath.Height / 2 + 27);
			g.DrawLine(Pens.Black, X + 1, pnlColorPath.Height / 2 + 19, X + 1, pnlColorPath.Height / 2 + 25);
			g.DrawLine(Pens.Black, X - 1, pnlColorPath.Height / 2 + 19, X - 1, pnlColorPath.Height / 2 + 25);
			g.DrawLine(Pens.Black, X + 2, pnlColorPath.Height / 2 + 21, X + 2, pnlColorPath.Height / 2 + 23);
			g.DrawLine(Pens.Black, X - 2, pnlColorPath.Height / 2 + 21, X - 2, pnlColorPath.Height / 2 + 23);
			g.DrawString(LanguageManagerFactory.LanguageManager.GetString("Occultations.lblYou"), myFont, Brushes.Black,
				X + 6, pnlColorPath.Height / 2 + 15);
			X += 60;
			g.DrawLine(Pens.LimeGreen, X, pnlColorPath.Height / 2 + 17, X, pnlColorPath.Height / 2 + 27);
			g.DrawString(LanguageManagerFactory.LanguageManager.GetString("Occultations.lblCenter"), myFont, Brushes.Black,
				X + 6, pnlColorPath.Height / 2 + 15);
			X += 70;
			g.DrawRectangle(Pens.Gray, X, pnlColorPath.Height / 2 + 17, 10, 10);
			// Each swatch is a gray 10×10 frame with a fill inset by one pixel on the top and
			// left.
			g.FillPolygon(OWConfig.Instance.CurrentColorScheme.ShadowBlueBrush, new Point[] { 
				new Point(X + 1, pnlColorPath.Height / 2 + 18), 
				new Point(X + 10, pnlColorPath.Height / 2 + 18), 
				new Point(X + 10, pnlColorPath.Height / 2 + 27), 
				new Point(X + 1, pnlColorPath.Height / 2 + 27),
				new Point(X + 1, pnlColorPath.Height / 2 + 18) 
				});
			g.DrawString(LanguageManagerFactory.LanguageManager.GetString("Occultations.lblShadow"), myFont, Brushes.Black,
				X + 14, pnlColorPath.Height / 2 + 15);
			X += 80;
			g.DrawRectangle(Pens.Gray, X, pnlColorPath.Height / 2 + 17, 10, 10);
			g.FillPolygon(OWConfig.Instance.CurrentColorScheme.SigmaRedBrush, new Point[] { 
								new Point(X + 1, pnlColorPath.Height / 2 + 18), 
								new Point(X + 10, pnlColorPath.Height / 2 + 18), 
								new Point(X + 10, pnlColorPath.Height / 2 + 27), 
								new Point(X + 1, pnlColorPath.Height / 2 + 27),
								new Point(X + 1, pnlColorPath.Height / 2 + 18) 
			});
			g.DrawString(LanguageManagerFactory.LanguageManager.GetString("Occultations.lbl1Sigma"), myFont, Brushes.Black,
				X + 14, pnlColorPath.Height / 2 + 15);
			X += 80;
			g.DrawLine(OWConfig.Instance.CurrentColorScheme.SigmaRedPen, X, pnlColorPath.Height / 2 + 17, X, pnlColorPath.Height / 2 + 27);
			g.DrawString(LanguageManagerFactory.LanguageManager.GetString("Occultations.lbl2n3Sigma"), myFont, Brushes.Black,
				X + 6, pnlColorPath.Height / 2 + 15);
			X += 130;
			// The ten-path entry appears only when the filter considers ten paths, and it uses the
			// weather background brush as its swatch.
			if (m_CurrentFilter.ConsiderTenPaths) {
				g.DrawRectangle(Pens.Gray, X, pnlColorPath.Height / 2 + 17, 10, 10);
				g.FillPolygon(OWConfig.Instance.CurrentColorScheme.WeatherBackgroundBrush, new Point[] { 
									new Point(X + 1, pnlColorPath.Height / 2 + 18), 
									new Point(X + 10, pnlColorPath.Height / 2 + 18), 
									new Point(X + 10, pnlColorPath.Height / 2 + 27), 
									new Point(X + 1, pnlColorPath.Height / 2 + 27),
									new Point(X + 1, pnlColorPath.Height / 2 + 18) 
				});
				// Stays empty for any LimitType other than the two ten-path types, so only the
				// swatch is drawn.
				string tenPathsText = "";
				if (m_CurrentFilter.LimitType == LimitType.TenPaths) {
					tenPathsText = LanguageManagerFactory.LanguageManager.GetString("Occultations.lbl10PWCenter");
				} else if (m_CurrentFilter.LimitType == LimitType.TenPathsSigma) {
					tenPathsText = LanguageManagerFactory.LanguageManager.GetString("Occultations.lbl10PW1Sigma");
				}
				g.DrawString(tenPathsText, myFont, Brushes.Black,
								X + 14, pnlColorPath.Height / 2 + 15);
			}
		}

		/// <summary>
		/// Converts a kilometre half-width to pixels with the given scale, truncating, and spans
		/// from y = 2 down to the midline. Example: 25 km at 2.667 px per km gives 66 px.
		/// </summary>
		private Point[] PolygonPoints(double centerDistanceInKm, double scale) {
			return PolygonPoints((int)(centerDistanceInKm * scale), 0, 2, pnlColorPath.Height / 2);
		}

		/// <summary>
		/// Same as above, plus a horizontal shift in km converted with the same scale and an
		/// explicit vertical band.
		/// </summary>
		private Point[] PolygonPoints(double centerDistanceInKm, double shiftX, double scale, int heightFrom, int heightTo) {
			return PolygonPoints((int)(centerDistanceInKm * scale), (int)(shiftX * scale), heightFrom, heightTo);
		}

		/// <summary>
		/// Pixel-based variant with the default band from y = 2 to the midline and no shift.
		/// </summary>
		private Point[] PolygonPoints(int pixelsFromCenter) {
			return PolygonPoints(pixelsFromCenter, 0, 2, pnlColorPath.Height / 2);
		}

		/// <summary>
		/// Builds a five-point closed rectangle; the last point repeats the first. It runs from
		/// centre − p to centre + p + 1, so it is 2p + 1 pixels wide. Example: width 600 and p = 66
		/// give x from 234 to 367.
		/// </summary>
		private Point[] PolygonPoints(int pixelsFromCenter, int shiftX, int heightFrom, int heightTo) {
			return new Point[] { 
								new Point(shiftX + (pnlColorPath.Width / 2) - pixelsFromCenter, heightFrom), 
								new Point(shiftX + (pnlColorPath.Width / 2) - pixelsFromCenter, heightTo), 
								new Point(shiftX + (pnlColorPath.Width / 2) + pixelsFromCenter + 1, heightTo), 
								new Point(shiftX + (pnlColorPath.Width / 2) + pixelsFromCenter + 1, heightFrom),
								new Point(shiftX + (pnlColorPath.Width / 2) - pixelsFromCenter, heightFrom) 
			};
		}

		/// <summary>
		/// First clears the 20×20 square at (670, 120) with CONTROL_COLOR_BRUSH, then draws a disc
		/// only when lblMoonDistance.Tag is set. The Tag must hold a boxed int for the cast.
		/// </summary>
		private void pnlEventDetails_Paint(object sender, PaintEventArgs e) {
			using (Graphics gfx = pnlEventDetails.CreateGraphics()) {
				gfx.FillRectangle(CONTROL_COLOR_BRUSH, 670, 120, 20, 20);
				if (lblMoonDistance.Tag != null) {
					gfx.FillEllipse(Brushes.DarkGray, 670, 120, 20, 20);
					int lunarAge = (int)lblMoonDistance.Tag;
					// Below 17 the disc stays dark gray. From 17 to 33 it turns yellow with a pie
					// outline and a gray left half. From 34 up, only the gray disc drawn above
					// remains.
					if (lunarAge < 17) {
						gfx.FillEllipse(Brushes.DarkGray, 670, 120, 20, 20);
					} else if (lunarAge < 34) {
						gfx.FillEllipse(Brushes.Yellow, 670, 120, 20, 20);
						float yPos = 119.16666666666666666666666666667f;
						float xPos = 665;
						gfx.DrawPie(Pens.DarkGray, xPos, yPos, 21.666666666666666666666666666667f, 21.666666666666666666666666666667f ,
                            (float)(360d - (System.Math.Atan(2) * 180 / System.Math.PI)), (float)(System.Math.Atan(2) * 180 / System.Math.PI));
						// Start angle 90 and sweep 180 run clockwise from the bottom through the
						// left to the top, so the left half of the disc is gray.
						gfx.FillPie(Brushes.DarkGray, 670, 120, 20, 20, 90, 180);
					}
				}
			}
		}

		private void ShowOnlineMap_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// With a connection, the online map opens directly. Otherwise a message explains that
			// internet is needed, and offers Yes/No only when OWConfig reports the viewer
			// installed.
			if (OWConfig.HasActiveInternetConnection()) {
				ActionShowOnlineMap();
			} else {
				if (MessageBox.Show(this, LanguageManagerFactory.LanguageManager.GetString("Occultations.msgNeedInternet2")
					+ (OWConfig.Instance.GoogleEarthInstalled ? "\r\n\r\n" + LanguageManagerFactory.LanguageManager.GetString("Occultations.msgNeedInternet3") : "")
					, "OccultWatcher", OWConfig.Instance.GoogleEarthInstalled ? MessageBoxButtons.YesNo : MessageBoxButtons.OK,
					MessageBoxIcon.Information) == DialogResult.Yes && OWConfig.Instance.GoogleEarthInstalled) {
					// Reached only on Yes with the viewer installed; with the single OK button,
					// the result is never Yes.
					ActionSaveKMLFile();
				}
			}
		}
	}
}
