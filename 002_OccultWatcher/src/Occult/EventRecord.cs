/*
 * Holds one occultation event, made of three header records and a list of observer lines, and
 * draws its chord profile. PlotEvent turns each observer's disappear and reappear times, plus a
 * point outside each, into positions measured from a reference event. It then finds the extent and
 * centre of the chords and stores each chord's offset from that centre in the observer's Yat0.
 * Finally it draws marks, tags, chord segments, accuracy bars and an ellipse sized from Header2
 * onto the supplied Graphics. Chord tags print SeqNumber, so SequentiallyNumberObservations
 * belongs before plotting. Asteroid_OBS_Tags gathers the screen position and label of each plotted
 * event and orders them by X.
 */
namespace OccultWatcher.Occult;

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Collections.Generic;
using OccultWatcher.Config.Translations;


/// <summary>
/// Observations gives the order used for numbering, sorting and plotting. Header1 supplies the star
/// position and motion, Header2 the size and shape, and Header3 receives per-plot results such as
/// the chord count.
/// </summary>
public class EventRecord : IComparable
{
    public HeaderLine1 Header1 = new();
    public HeaderLine2 Header2 = new();
    public HeaderLine3 Header3 = new();
    public List<ObserverLine> Observations = new();
    private const int Obs_RecordLength = 151;
    public ObserverLine ObsLine;
    /// <summary>
    /// Orders events by Header1.SortDate, so sorting a list of records puts them in date order. The
    /// argument is cast without a check: another type throws InvalidCastException, and null throws
    /// NullReferenceException.
    /// </summary>
    public int CompareTo(object other)
    {
        return Header1.SortDate.CompareTo(((EventRecord)other).Header1.SortDate);
    }

    /// <summary>
    /// Numbers from 1 in the current list order. After SortObservers it has to run again if the
    /// plotted tags should follow the new order.
    /// </summary>
    public void SequentiallyNumberObservations()
    {
        for (var i = 0; i < Observations.Count; i++)
            Observations[i].SeqNumber = i + 1;
    }

    /// <summary>
    /// SortField is set on the ObserverLine type rather than on an instance, so it stays in force
    /// for later sorts until it is changed. The order itself comes from ObserverLine's own
    /// comparison.
    /// </summary>
    public void SortObservers(int Field)
    {
        ObserverLine.SortField = Field;
        Observations.Sort();
    }

    /// <summary>
    /// Draws into plotPanel, centred on a ChartWidth by ChartHeight area. A positive plotScale
    /// enlarges the plot and a negative one shrinks it, and Printer gives black on white. Besides
    /// drawing, it writes Header3.Number_Chords, the Header3 geocentric X and Y, and each
    /// observation's Yat0. With no observations it returns before changing any of these. When Size
    /// works out to 0, the results are written but nothing is drawn.
    /// </summary>
    internal void PlotEvent(Graphics plotPanel, int ChartWidth, int ChartHeight, int plotScale, bool Printer)
    {
        // Fixed display switches. Each one decides which tags, marks and line kinds the drawing
        // loop below produces.
        var TagPath = true;
        var plotTimedOnly = false;
        var DontPlotPredictions = false;
        var PlotAllObservations = true;
        var dropGrazeTags = true;
        var dropTimes = false;
        var blackLines = true;
        var plotEventMarks = true;
        var plotAccuracyBars = true;
        var plotEllipse = true;
        var plotEllipseAxes = false;
        var plotGrazeChords = true;

        // Whether the current observation's disappear [0] and reappear [1] time can be turned into
        // a position.
        var PlotPA = new bool[2];
        // Four-character marker for the Event_D code; four spaces marks an ordinary chord.
        var star = "    ";
        if (Observations.Count < 1)
            return;
        int i;
        var RA = Header1.StarRA;
        var Dec = Header1.StarDec;
        var JD_Date = OccultUtilities.JD_from_Date(Header1.Year, Header1.Month, Header1.Day);
        // After this call RA and Dec are used directly in Sin, Cos and radian sums, so they are in
        // radians from here on.
        AstroUtilities.ApparentStarPosition(ref RA, ref Dec, 0d, 0d, 2000, JD_Date);
        // 57.29577951308232 is degrees per radian; dividing puts sidereal time in the same radians
        // as RA and longitude.
        var ST = OccultUtilities.SiderealTime_deg(JD_Date, true) / 57.29577951308232;
        // Motion terms per hour, all divided by Header1.Parallax; the RA terms are also multiplied
        // by 15 and cos(Dec). The second-order terms are later multiplied by the squared time from
        // MidT.
        var MovementX = (Header1.dRA * 15.0 * System.Math.Cos(Dec)) / Header1.Parallax;
        var Acceleration_X = (Header1.d2RA * 15.0 * System.Math.Cos(Dec)) / Header1.Parallax;
        var MovementY = Header1.dDec / Header1.Parallax;
        var Acceleration_Y = Header1.d2Dec / Header1.Parallax;
        var MidT = Header1.MidT;
        double X_MidT = 0;            // X at the reference time
        double Y_MidT = 0;            // Y at the reference time
        // Reset because the loop below counts ordinary chords into it.
        Header3.Number_Chords = 0;
        // TimeAdjustment is divided by 3600 and added to event times in hours. For example, 1.8
        // adds 0.0005 h.
        var ZoneHours = 1;

        var T = 0.0;                  // reference time of the track
        // Tag text per observation, taken from SeqNumber.
        var Separation = new string[Observations.Count];
        var XYevent = new double[Observations.Count, 4];     // Disappear / Reappear times, then the times 2 minutes off each event
        // Slots 0 and 1 hold the disappear and reappear positions, and 2 and 3 the matching outer
        // points. A slot with no usable time holds 1e4, which every later loop tests for.
        var Xposition = new double[Observations.Count, 4];
        var Yposition = new double[Observations.Count, 4];
        // Per-event track direction, used to orient the accuracy bars.
        var Barx = new float[Observations.Count, 2];
        var Bary = new float[Observations.Count, 2];
        // Mark C (graze) and P (predicted) observations; these are left out of the track limits.
        var IsGrazeLine = new bool[Observations.Count, 2];
        var IsOccultLine = new bool[Observations.Count, 2];

        for (i = 0; i < Observations.Count; i++)
        {
            Separation[i] = Observations[i].SeqNumber.ToString();
            if (Observations[i].PlotCode != "x")
            {
                star = "    ";
                if (Observations[i].Event_D == "M")
                    star = "(M) ";
                if (Observations[i].Event_D == "m")
                    star = "(m) ";
                if (Observations[i].Event_D == "C")
                    star = "(C) ";
                if (Observations[i].Event_D == "P")
                    star = "(P) ";

                // Counts only non-x observations whose Event_D is none of M, m, C or P. For
                // example, Event_D values D, M and R give a count of 2.
                if (star == "    ")
                    Header3.Number_Chords = Header3.Number_Chords + 1;
            }

            // Latitude and longitude are converted from degrees to radians. GetGeodetic then gives
            // the Rp and Re used for P and Q below.
            var ObsLong = Observations[i].Longitude / 57.29577951308232;
            var ObsLat = Observations[i].Latitude / 57.29577951308232;
            var Height_meters = Observations[i].Altitude;
            var GeodeticExtra = 0.0;
            AstroUtilities.GetGeodetic(ObsLat, Height_meters, true, out var Rp, out var Re, 0, ref GeodeticExtra);

            // A zero time, PlotCode x, or PlotCode z suppresses the disappear event. The reappear
            // test below uses y in place of z.
            if (Observations[i].T_Disappear == 0.0 | Observations[i].PlotCode == "x" | Observations[i].PlotCode == "z")
            {
                PlotPA[0] = false;
                XYevent[i, 0] = 0.0;          // is zero so we can work out truncated road limit
                XYevent[i, 2] = 0.0;
            }
            else
            {
                PlotPA[0] = true;
                XYevent[i, 0] = Observations[i].T_Disappear + ZoneHours * Observations[i].TimeAdjustment / 3600.0;
                // 0.5 / 15 h is 0.0333 h. It is subtracted here but added for the reappear, so
                // both outer points lie outside the chord.
                XYevent[i, 2] = XYevent[i, 0] - 0.5 / 15.0;
            }

            if (Observations[i].T_Reappear == 0.0 | Observations[i].PlotCode == "x" | Observations[i].PlotCode == "y")
            {
                PlotPA[1] = false;
                XYevent[i, 1] = 0.0;          // is zero so we can work out truncated road limit
                XYevent[i, 3] = 0.0;
            }
            else
            {
                PlotPA[1] = true;
                XYevent[i, 1] = Observations[i].T_Reappear + ZoneHours * Observations[i].TimeAdjustment / 3600.0;
                XYevent[i, 3] = XYevent[i, 1] + 0.5 / 15.0;
            }

            // Initial reference time comes from the first observation: its disappear time, or its
            // reappear time when the disappear time is 0.
            if (i == 0)
            {
                if (Observations[i].T_Disappear != 0.0)
                    T = Observations[i].T_Disappear + ZoneHours * Observations[i].TimeAdjustment / 3600.0;
                else
                    T = Observations[i].T_Reappear + ZoneHours * Observations[i].TimeAdjustment / 3600.0;
            }

            for (var j = 0; j <= 1; j++)
            {
                if (PlotPA[j])  // skip if there is no time to calculate the position 
                {
                    // Hour angle in radians: sidereal time plus longitude minus RA, plus the event
                    // time in hours scaled by 1.002738 and 15 and converted from degrees. P and Q
                    // then place the observer in the X and Y frame used below.
                    var hourAngle = ST + ObsLong - RA + (1.002738 * XYevent[i, j] * 15.0) / 57.29577951308232;
                    var P = Rp * System.Math.Sin(hourAngle);
                    var Q = Re * System.Math.Cos(Dec) - Rp * System.Math.Sin(Dec) * System.Math.Cos(hourAngle);

                    // The first computed event becomes the reference point: X_MidT, Y_MidT and T.
                    // For observation 0 that is its disappear event, or its reappear event when
                    // there is no disappear. If T is still 0 there, the first event of a later
                    // observation takes the role; once T is nonzero, no other observation resets
                    // it.
                    if ((i == 0 | T == 0.0) && (j == 0 | (j == 1 & !PlotPA[0])))
                    {
                        X_MidT = -P;
                        Y_MidT = Q;
                        T = XYevent[i, j];
                    }

                    // X is the reference point minus the motion since T, minus the squared term
                    // about MidT, plus P, all scaled by 6378.137. Y uses the opposite signs. At
                    // the reference event t equals T and P and Q match the stored values, so with
                    // zero second-order terms that event lands exactly at (0, 0).
                    Xposition[i, j] = (X_MidT - (MovementX * (XYevent[i, j] - T)) - (Acceleration_X * (XYevent[i, j] - MidT) * (XYevent[i, j] - MidT)) + P) * 6378.137;
                    Yposition[i, j] = (Y_MidT + (MovementY * (XYevent[i, j] - T)) + (Acceleration_Y * (XYevent[i, j] - MidT) * (XYevent[i, j] - MidT)) - Q) * 6378.137;

                    // The outer point recomputes the hour angle at its own time, so it includes
                    // the observer's own movement over that time.
                    hourAngle = ST + ObsLong - RA + (1.002738 * XYevent[i, j + 2] * 15.0) / 57.29577951308232;
                    P = Rp * System.Math.Sin(hourAngle);
                    Q = Re * System.Math.Cos(Dec) - Rp * System.Math.Sin(Dec) * System.Math.Cos(hourAngle);
                    Xposition[i, j + 2] = ((X_MidT - (MovementX * (XYevent[i, j + 2] - T)) - (Acceleration_X * (XYevent[i, j] - MidT) * (XYevent[i, j] - MidT)) + P) *
                                6378.137);
                    Yposition[i, j + 2] = ((Y_MidT + (MovementY * (XYevent[i, j + 2] - T)) + (Acceleration_Y * (XYevent[i, j] - MidT) * (XYevent[i, j] - MidT)) - Q) * 6378.137);

                    // Event position minus outer position, divided by 60. Over the 0.0333 h span
                    // this is the average shift per two seconds, and the accuracy bars scale it.
                    Barx[i, j] = (float)(Xposition[i, j] - Xposition[i, j + 2]) / 60.0f;
                    Bary[i, j] = (float)(Yposition[i, j] - Yposition[i, j + 2]) / 60.0f;
                }
                else
                {
                    // Sentinel in all four slots and a zero bar, so the limit, orientation, Yat0
                    // and drawing steps all skip this event.
                    Xposition[i, j] = 1e4;
                    Yposition[i, j] = 1e4;
                    Xposition[i, j + 2] = 1e4;
                    Yposition[i, j + 2] = 1e4;
                    Barx[i, j] = 0.0f;
                    Bary[i, j] = 0.0f;
                }

                IsGrazeLine[i, j] = star == "(C) ";
                IsOccultLine[i, j] = star == "(P) ";
            }
        }

        // Find track limits
        var MinX = +20000.0;
        var MinY = +20000.0;
        var MaxX = -20000.0;
        var MaxY = -20000.0;

        for (var j = 0; j < Observations.Count; j++)
        {
            // Graze and predicted chords do not widen the limits. Slot 0 is enough to test, since
            // both slots hold the same flag.
            if (IsGrazeLine[j, 0] | IsOccultLine[j, 0]) continue;

            for (var k = 0; k <= 1; k++)
                if (Xposition[j, k] != 1e4)     // only interested in intersections that are "plotted" on this profile
                {
                    if (MinX > Xposition[j, k])
                        MinX = Xposition[j, k];
                    if (MaxX < Xposition[j, k])
                        MaxX = Xposition[j, k];
                    if (MinY > Yposition[j, k])
                        MinY = Yposition[j, k];
                    if (MaxY < Yposition[j, k])
                        MaxY = Yposition[j, k];
                }
        }

        // Example: X running from -30 to 50 gives a centre of 10 and a half-size of 40. Size takes
        // the larger half-size, raised to at least AsteroidDiameter.
        var XposCentre = (MinX + MaxX) / 2.0;    // Calculate centre of chord profile
        var YposCentre = (MinY + MaxY) / 2.0;
        var xSize = System.Math.Abs(MaxX - MinX) / 2.0;
        var ySize = System.Math.Abs(MaxY - MinY) / 2.0;
        var Size = xSize;

        if (Size < ySize) Size = ySize;
        if (Size < Header2.AsteroidDiameter) Size = Header2.AsteroidDiameter;

        // check WeDrawTrackisVertical
        var WeDrawTrackisVertical = true;
        // The first observation with both events and distinct X values decides the orientation.
        // The track is vertical when its X change is smaller than its Y change, and horizontal
        // otherwise. When no observation qualifies, the track stays vertical.
        for (var j = 0; j < Observations.Count; j++)
        {
            if ((Xposition[j, 0] == 1e4) | (Xposition[j, 1] == 1e4) | (Xposition[j, 0] == Xposition[j, 1])) continue;
            if (!(System.Math.Abs(Xposition[j, 1] - Xposition[j, 0]) < System.Math.Abs(Yposition[j, 1] - Yposition[j, 0]))) break;
            WeDrawTrackisVertical = false;
            break;
        }

        // Yat0 is where the chord line crosses the centre line, measured from the centre. For a
        // vertical track that is Y at XposCentre; otherwise it is X at YposCentre. A single-event
        // chord uses its outer point to fix the line, and an observation with no events keeps its
        // old Yat0.
        for (var j = 0; j < Observations.Count; j++)
        {
            if (WeDrawTrackisVertical)
            {
                if ((Xposition[j, 0] != 1e4) & (Xposition[j, 1] != 1e4) & (Xposition[j, 0] != Xposition[j, 1]))
                    Observations[j].Yat0 = Yposition[j, 0] - YposCentre + ((Yposition[j, 1] - Yposition[j, 0]) / (Xposition[j, 1] - Xposition[j, 0]) * (XposCentre - Xposition[j, 0]));

                else if (Yposition[j, 0] != 1e4)
                    Observations[j].Yat0 = Yposition[j, 0] - YposCentre + ((Yposition[j, 2] - Yposition[j, 0]) / (Xposition[j, 2] - Xposition[j, 0]) * (XposCentre - Xposition[j, 0]));

                else if (Yposition[j, 1] != 1e4)
                    Observations[j].Yat0 = Yposition[j, 1] - YposCentre + ((Yposition[j, 3] - Yposition[j, 1]) / (Xposition[j, 3] - Xposition[j, 1]) * (XposCentre - Xposition[j, 1]));
            }
            else
            {
                if ((Xposition[j, 0] != 1e4) & (Xposition[j, 1] != 1e4) & (Xposition[j, 0] != Xposition[j, 1]))
                    Observations[j].Yat0 = Xposition[j, 0] - XposCentre + ((Xposition[j, 1] - Xposition[j, 0]) / (Yposition[j, 1] - Yposition[j, 0]) * (YposCentre - Yposition[j, 0]));
                else if (Yposition[j, 0] != 1e4)
                    Observations[j].Yat0 = Xposition[j, 0] - XposCentre + ((Xposition[j, 2] - Xposition[j, 0]) / (Yposition[j, 2] - Yposition[j, 0]) * (YposCentre - Yposition[j, 0]));
                else if (Yposition[j, 1] != 1e4)
                    Observations[j].Yat0 = Xposition[j, 1] - XposCentre + ((Xposition[j, 3] - Xposition[j, 1]) / (Yposition[j, 3] - Yposition[j, 1]) * (YposCentre - Yposition[j, 1]));
            }
        }

        // end of event information
        var B_x = (-X_MidT * 6378.137) + XposCentre;
        var B_y = (Y_MidT * 6378.137) - YposCentre;
        var stasterisk_x = (decimal)(double)Header2.X;
        var stasterisk_y = (decimal)(double)Header2.Y;
        var symbol_x = (decimal)(double)Header2.X_Dia;
        var symbol_y = (decimal)(double)Header2.Y_Dia;
        var PAellipse = (decimal)(double)Header2.PA_Ellipse;

        var SolveCircular = Header2.Solve_Circular;

        var WeSolvedIt = false;
        var PASingleDoubleSymbol = new List<Asteroid_OBS_Tags>();

        // Example: width 600 and Size 50 give a Scale of 7.2 pixels per unit. plotScale 30 makes
        // Stretch 1 and doubles that; -30 halves it. Scale is computed before the Size test, and a
        // zero Size leaves it unused.
        var Scale = (float)(ChartWidth / Size * 0.6f);
        var Stretch = plotScale / 30.0f;
        if (Stretch > 0.0)
            Scale *= 1 + Stretch;
        else
            Scale /= 1 - Stretch;

        // With a zero Size nothing is drawn and the Header3 X and Y are left as they were.
        if (!(Size == 0.0))
        {
            PASingleDoubleSymbol.Clear();
            plotPanel.SmoothingMode = SmoothingMode.AntiAlias;
            //  Create font and brush.
            var drawFont = new Font("Courier New", 8);
            var predictedFont = new Font("Courier New", 8, FontStyle.Underline);

            Pen penTobs;
            Pen penTobsB;
            Pen penFromobs;
            Pen penFromobsB;
            Pen penToPred;
            Pen penFromPred;
            Pen penCalNew;
            Pen penCalOld;
            Pen penGridMajor;
            Pen penGridMinor;
            Pen penGridMajor2;
            Pen penLateChord;
            Brush blackBrush;
            // WeSolvedIt is false here, so Printer alone chooses black pens on white or coloured
            // pens on a dark background.
            if (WeSolvedIt | Printer)
            {
                // Create Black pen.
                penTobs = new(Color.Black, 1);
                penTobsB = new(Color.Black, 1);
                penFromobs = new(Color.Black, 1);
                penFromobsB = new(Color.Black, 1);
                penToPred = new(Color.Black, 1);
                penFromPred = new(Color.Black, 1);
                penCalOld = new(Color.Black, 1);
                penCalNew = new(Color.Black, 1);
                penGridMajor = new(Color.Black, 1);
                penGridMinor = new(Color.Black, 1);
                penGridMajor2 = new(Color.Black, 1);
                penLateChord = new(Color.Black, 1);
                blackBrush = Brushes.Black;
            }
            else
            {
                penTobs = new(Color.Red, 1);
                penTobsB = new(Color.ForestGreen, 1);
                penFromobs = new(Color.Red, 1);
                penFromobsB = new(Color.ForestGreen, 1);
                penToPred = new(Color.Tomato, 1);
                penFromPred = new(Color.Lime, 1);
                penCalOld = new(Color.LightSteelBlue, 1);
                penCalNew = new(Color.HotPink, 1);
                penGridMajor = new(Color.Gray, 1);
                penGridMinor = new(Color.Yellow, 1);
                penGridMajor2 = new(Color.Khaki, 1);
                penLateChord = new(Color.LightBlue, 1);
                blackBrush = Brushes.White;
            }

            // Dashed styles: grid-major for graze outer segments, calibration-new for predicted
            // chords, the from-observation pens for accuracy bars, and grid-major-2 for the
            // ellipse axes.
            penGridMajor2.DashPattern = [5, 5];                     // Set the DashPattern property of penGridMajor2.
            penGridMajor.DashPattern = [20, 20];              // Set the DashPattern property of penGridMajor.
            penCalNew.DashPattern = [20, 5];              // Set the DashPattern property of penCalNew.
            penFromobs.DashPattern = [3, 4];                    // Set the DashPattern property of penFromobs.
            penFromobsB.DashPattern = [3, 4];                   // Set the DashPattern property of penFromobsB.

            // Fill background.
            if (WeSolvedIt | Printer)
                plotPanel.Clear(Color.White);
            else
                plotPanel.Clear(Color.FromArgb(45, 45, 45));

            // Both are zero, so the chord offsets reduce to the track centre.
            var Major_Y = 0f;
            var Major_X = 0f;

            var Offset_x = (float)XposCentre - Major_Y;   // Main ellipse offset
            var Offset_y = (float)YposCentre + Major_X;

            // The ellipse is centred from Header2.X and Header2.Y, not from the chord centre.
            var Offset_xB = (float)stasterisk_x;   // star position for the ellipse plot
            var Offset_yB = (float)stasterisk_y;
            var Movement_X = 0f;
            var Movement_Y = 0f;

            // The chart centre corresponds to XposCentre and YposCentre.
            var x1 = ChartWidth / 2.0f;                 // half of chart sizes
            var y1 = ChartHeight / 2.0f;
            Header3.X_Geo_atEvent = B_x - Offset_xB;
            Header3.Y_Geo_atEvent = B_y + Offset_yB;

            // Half-axes come from X_Dia and Y_Dia, rotated by PA_Ellipse. A circular solution uses
            // the X half-axis for both and no rotation.
            var Ellipse_W = (float)symbol_x / 2;   // Ellipse calibration
            float Ellipse_H;                            // Calibration size if axes are equal
            float Ellipse_A;

            if (SolveCircular)
            {
                Ellipse_H = Ellipse_W;
                Ellipse_A = 0;
            }
            else
            {
                Ellipse_H = (float)symbol_y / 2;
                Ellipse_A = (float)PAellipse;
            }

            // Marks extend 2 pixels each way, so they are 4 pixels across.
            var Star_Size = 2;       // half size of the event marks

            for (var j = 0; j < Observations.Count; j++)
            {
                var Center_y = 0f;
                var Center_x = 0f;

                // A d or r event in either case shifts the chord by Movement_X and Movement_Y
                // unless times are dropped. Both shifts are zero here.
                if (Observations[j].Event_D.Equals("d", StringComparison.InvariantCultureIgnoreCase) | Observations[j].Event_R.Equals("r", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (!dropTimes)
                    {
                        Center_x = Movement_X;
                        Center_y = Movement_Y;
                    }
                }

                // Event_D selects the style: M draws as a graze, C as a graze and occultation, and
                // P as a graze and prediction. Other codes draw as ordinary chords.
                var ExclusionPlot = true;
                var GrazingPlot = false;
                var OccultationPlot = false;
                var PredictedPlot = false;
                if (Observations[j].Event_D == "M")
                    GrazingPlot = true;           // Plot as a grazing style observation
                if (Observations[j].Event_D == "C")
                {
                    GrazingPlot = true;           // Plot as grazing observation
                    OccultationPlot = true;
                }
                if (Observations[j].Event_D == "P")
                {
                    GrazingPlot = true;           // Plot as Predicted observation
                    PredictedPlot = true;
                }

                var timingsPlottingEnabled = false;
                var isRectangularPlottingEnabled = false;
                // Methods 3, 4 and 6 count as timed and get a tighter default accuracy. Method 3
                // also switches the marks to squares, while 4 and 6 get circles.
                if (Observations[j].Method == "3" | Observations[j].Method == "4" | Observations[j].Method == "6")
                {
                    timingsPlottingEnabled = true;
                }

                if (Observations[j].Method == "3")
                {
                    isRectangularPlottingEnabled = true;
                }

                // Defaults are 0.2, or 0.04 for timed methods; per-event Accuracy values replace
                // them when set.
                var AccuracyDisappear = 0.2f;
                if (timingsPlottingEnabled)
                    AccuracyDisappear = 0.04f;

                var AccuracyReappear = AccuracyDisappear;
                if (Observations[j].Accuracy_D_Set)
                    AccuracyDisappear = (float)Observations[j].Accuracy_D;
                if (Observations[j].Accuracy_R_Set)
                    AccuracyReappear = (float)Observations[j].Accuracy_R;

                // Multiplied by Scale so that, times Barx and Bary, the bar half-length comes out
                // in pixels.
                AccuracyDisappear *= Scale;
                AccuracyReappear *= Scale;

                var BarDisappear = true;
                // An explicit weight of 0 hides the bar and chord segment. With
                // PlotAllObservations the event is still drawn, but its tag is underlined.
                if (Observations[j].Weight_D_Set & Observations[j].Weight_D == 0)
                    BarDisappear = false;
                var BarReappear = true;
                if (Observations[j].Weight_R_Set & Observations[j].Weight_R == 0)
                    BarReappear = false;

                if (timingsPlottingEnabled | !plotTimedOnly)
                {
                    if (Xposition[j, 0] != 1e4 & ExclusionPlot & (BarDisappear | PlotAllObservations))
                    {
                        // Screen X is mirrored (x1 minus) and screen Y is not. Example: 10 units
                        // right of the centre with Scale 3 on a 600-wide chart gives DrawX = 300 -
                        // 30 = 270.
                        var DrawX = x1 - (Scale * ((float)Xposition[j, 0] - Offset_x + Center_x));
                        var DrawY = y1 + (Scale * ((float)Yposition[j, 0] - Offset_y + Center_y));
                        if (TagPath)
                        {
                            if (BarDisappear)
                            {
                                if (!(OccultationPlot & dropGrazeTags | PredictedPlot & DontPlotPredictions))
                                    plotPanel.DrawString(Separation[j], drawFont, blackBrush, DrawX, DrawY);
                            }
                            else
                            {
                                if (!(OccultationPlot & dropGrazeTags | PredictedPlot & DontPlotPredictions))
                                    plotPanel.DrawString(Separation[j], predictedFont, blackBrush, DrawX, DrawY);
                            }
                        }

                        if (plotEventMarks)
                        {
                            // Predicted events get an eight-armed star and graze events a diagonal
                            // cross. Ordinary events get a square, a circle or a plus, depending
                            // on Method.
                            if (PredictedPlot)
                            {
                                if (!DontPlotPredictions)
                                {
                                    plotPanel.DrawLine(penCalOld, DrawX - Star_Size, DrawY, DrawX + Star_Size, DrawY);
                                    plotPanel.DrawLine(penCalOld, DrawX, DrawY - Star_Size, DrawX, DrawY + Star_Size);
                                    plotPanel.DrawLine(penCalOld, DrawX - Star_Size, DrawY - Star_Size, DrawX + Star_Size, DrawY + Star_Size);
                                    plotPanel.DrawLine(penCalOld, DrawX + Star_Size, DrawY - Star_Size, DrawX - Star_Size, DrawY + Star_Size);
                                }
                            }
                            else
                            {
                                if (!GrazingPlot)
                                {
                                    if (isRectangularPlottingEnabled)
                                        plotPanel.DrawRectangle(penToPred, DrawX - Star_Size, DrawY - Star_Size, 2.0f * Star_Size, 2.0f * Star_Size);
                                    else if (timingsPlottingEnabled)
                                        plotPanel.DrawEllipse(penToPred, DrawX - Star_Size, DrawY - Star_Size, 2.0f * Star_Size, 2.0f * Star_Size);
                                    else
                                    {
                                        plotPanel.DrawLine(penTobs, DrawX - Star_Size, DrawY, DrawX + Star_Size, DrawY);
                                        plotPanel.DrawLine(penTobs, DrawX, DrawY - Star_Size, DrawX, DrawY + Star_Size);
                                    }
                                }
                                else
                                {
                                    if (!(OccultationPlot & dropGrazeTags))
                                    {
                                        plotPanel.DrawLine(penCalOld, DrawX - Star_Size, DrawY - Star_Size, DrawX + Star_Size, DrawY + Star_Size);
                                        plotPanel.DrawLine(penCalOld, DrawX - Star_Size, DrawY + Star_Size, DrawX + Star_Size, DrawY - Star_Size);
                                    }
                                }
                            }
                        }

                        // Each plotted event leaves its screen point and a label: the observer ID
                        // with the formatted time, or "Predicted : ".
                        var PosBx = new Asteroid_OBS_Tags
                        {
                            X = DrawX,
                            Y = DrawY,
                            Tag = PredictedPlot ? "Predicted : " : Observations[j].ObserverID.Trim() + " " + Observations[j].Formatted_T_Disappear
                        };
                        PASingleDoubleSymbol.Add(PosBx);
                    }

                    // The reappear side mirrors the disappear side with its own pens; graze events
                    // get no mark here.
                    if (Xposition[j, 1] != 1e4 & ExclusionPlot & (BarReappear | PlotAllObservations))
                    {
                        var DrawX = x1 - (Scale * ((float)Xposition[j, 1] - Offset_x + Center_x));
                        var DrawY = y1 + (Scale * ((float)Yposition[j, 1] - Offset_y + Center_y));
                        if (TagPath)
                        {
                            if (BarReappear)
                            {
                                if (!(OccultationPlot & dropGrazeTags | PredictedPlot & DontPlotPredictions))
                                    plotPanel.DrawString(Separation[j], drawFont, blackBrush, DrawX, DrawY);
                            }
                            else
                            {
                                if (!(OccultationPlot & dropGrazeTags | PredictedPlot & DontPlotPredictions))
                                    plotPanel.DrawString(Separation[j], predictedFont, blackBrush, DrawX, DrawY);
                            }
                        }

                        if (plotEventMarks & !GrazingPlot)
                        {
                            if (isRectangularPlottingEnabled)
                                plotPanel.DrawRectangle(penFromPred, DrawX - Star_Size, DrawY - Star_Size, 2.0f * Star_Size, 2.0f * Star_Size);
                            else if (timingsPlottingEnabled)
                                plotPanel.DrawEllipse(penFromPred, DrawX - Star_Size, DrawY - Star_Size, 2.0f * Star_Size, 2.0f * Star_Size);
                            else
                            {
                                plotPanel.DrawLine(penTobsB, DrawX - Star_Size, DrawY, DrawX + Star_Size, DrawY);
                                plotPanel.DrawLine(penTobsB, DrawX, DrawY - Star_Size, DrawX, DrawY + Star_Size);
                            }
                        }

                        var NegBx = new Asteroid_OBS_Tags
                        {
                            X = DrawX,
                            Y = DrawY,
                            Tag = PredictedPlot ? "Predicted : " : Observations[j].ObserverID.Trim() + " " + Observations[j].Formatted_T_Reappear
                        };
                        PASingleDoubleSymbol.Add(NegBx);
                    }

                    // Chord position lines
                    var x2 = x1 - (Scale * ((float)Xposition[j, 0] - Offset_x + Center_x));
                    var y2 = y1 + (Scale * ((float)Yposition[j, 0] - Offset_y + Center_y));
                    var x3 = x1 - (Scale * ((float)Xposition[j, 1] - Offset_x + Center_x));
                    var y3 = y1 + (Scale * ((float)Yposition[j, 1] - Offset_y + Center_y));
                    var x4 = x1 - (Scale * ((float)Xposition[j, 2] - Offset_x + Center_x));
                    var y4 = y1 + (Scale * ((float)Yposition[j, 2] - Offset_y + Center_y));
                    var x6 = x1 - (Scale * ((float)Xposition[j, 3] - Offset_x + Center_x));
                    var y6 = y1 + (Scale * ((float)Yposition[j, 3] - Offset_y + Center_y));

                    if (PlotAllObservations | blackLines)
                    {
                        if (!blackLines & !GrazingPlot)
                        {
                            if (Xposition[j, 0] != 1e4 & Xposition[j, 1] != 1e4 & ExclusionPlot && (BarDisappear & BarReappear | PlotAllObservations))
                                plotPanel.DrawLine(penLateChord, x2, y2, x3, y3);
                        }
                        else
                        {
                            // With blackLines on, only the outer segments are drawn, from each
                            // outer point to its event. The segment between the two events is not
                            // drawn.
                            if (!(OccultationPlot & dropGrazeTags | PredictedPlot & DontPlotPredictions))
                            {
                                if (Xposition[j, 0] != 1e4 & (ExclusionPlot & (BarDisappear | PlotAllObservations)))
                                {
                                    if (OccultationPlot)
                                        plotPanel.DrawLine(penGridMajor, x4, y4, x2, y2);
                                    else
                                        plotPanel.DrawLine(penLateChord, x4, y4, x2, y2);
                                }

                                if (Xposition[j, 1] != 1e4 & (ExclusionPlot & (BarReappear | PlotAllObservations)))
                                {
                                    if (OccultationPlot)
                                        plotPanel.DrawLine(penGridMajor, x3, y3, x6, y6);
                                    else
                                        plotPanel.DrawLine(penLateChord, x3, y3, x6, y6);
                                }
                            }
                        }
                    }

                    if (!DontPlotPredictions)
                    {
                        if (PredictedPlot)    // Predicted Chord
                        {
                            // Predicted chords draw their outer segments with the dashed
                            // calibration pen.
                            plotPanel.DrawLine(penCalNew, x4, y4, x2, y2);
                            plotPanel.DrawLine(penCalNew, x3, y3, x6, y6);
                        }
                    }

                    if (GrazingPlot & plotGrazeChords & !PredictedPlot)
                    {
                        if (!(Xposition[j, 0] == 1e4) & ExclusionPlot & (BarDisappear | PlotAllObservations))
                            plotPanel.DrawLine(penCalOld, x4, y4, x2, y2);
                        if (!(Xposition[j, 1] == 1e4) & ExclusionPlot & (BarReappear | PlotAllObservations))
                            plotPanel.DrawLine(penCalOld, x3, y3, x6, y6);
                    }

                    // Each bar is centred on the event and runs along the track by plus or minus
                    // Accuracy times Bar. The X part has the opposite sign to Y because screen X
                    // is mirrored. Example: Accuracy 0.2, Scale 3, Barx 1 and Bary 0 give a
                    // 1.2-pixel bar.
                    if (plotAccuracyBars && !GrazingPlot)
                    {
                        if (!(Xposition[j, 0] == 1e4) & ExclusionPlot & (BarDisappear | PlotAllObservations))
                            plotPanel.DrawLine(penFromobs, (float)(x2 - (AccuracyDisappear * Barx[j, 0])), (float)(y2 + (AccuracyDisappear * Bary[j, 0])), (float)(x2 + (AccuracyDisappear * Barx[j, 0])), (float)(y2 - (AccuracyDisappear * Bary[j, 0])));
                        if (!(Xposition[j, 1] == 1e4) & ExclusionPlot & (BarReappear | PlotAllObservations))
                            plotPanel.DrawLine(penFromobsB, (float)(x3 - (AccuracyReappear * Barx[j, 1])), (float)(y3 + (AccuracyReappear * Bary[j, 1])), (float)(x3 + (AccuracyReappear * Barx[j, 1])), (float)(y3 - (AccuracyReappear * Bary[j, 1])));
                    }
                }
            }   // Finished j loop for Observations

            // Sort the tags by their X position.
            PASingleDoubleSymbol.Sort();
            float PAShapeX = 0;
            float PAShapeY = 0;
            float PlotX = 0;
            float PlotY = 0;
            float Axis0X = 0;
            float Axis0Y = 0;
            float Axis90X = 0;
            float Axis90Y = 0;
            float Axis180X = 0;
            float Axis180Y = 0;
            float Axis270X = 0;
            float Axis270Y = 0;
            float old_x = 0;
            float old_y = 0;
            // Angles 0 to 360 inclusive make 361 points, so the last segment closes the outline.
            // Each point is rotated by the position angle, then scaled and offset from the chart
            // centre.
            if (plotEllipse)
            {
                var CosPA = System.Math.Cos(Ellipse_A / 57.29577951308232);
                var SinPA = System.Math.Sin(Ellipse_A / 57.29577951308232);
                for (var angle = 0; angle < 361; angle++)
                {
                    PAShapeX = (float)(Ellipse_H * System.Math.Sin(angle / 57.29577951308232));
                    PAShapeY = (float)(Ellipse_W * System.Math.Cos(angle / 57.29577951308232));
                    PlotX = x1 + (Scale * ((float)(PAShapeX * CosPA + PAShapeY * SinPA) + Offset_xB - Major_Y));
                    PlotY = y1 + (Scale * ((float)(-PAShapeX * SinPA + PAShapeY * CosPA) - Offset_yB - Major_X));
                    // Points at 0, 90, 180 and 270 degrees are kept as the ends of the two ellipse
                    // axes.
                    switch (angle)
                    {
                        case 0:
                            Axis0X = PlotX;
                            Axis0Y = PlotY;
                            break;
                        case 90:
                            Axis90X = PlotX;
                            Axis90Y = PlotY;
                            break;
                        case 180:
                            Axis180X = PlotX;
                            Axis180Y = PlotY;
                            break;
                        case 270:
                            Axis270X = PlotX;
                            Axis270Y = PlotY;
                            break;
                    }

                    // The first point only seeds old_x and old_y; drawing starts at angle 1.
                    if (angle > 0)
                        plotPanel.DrawLine(penGridMinor, old_x, old_y, PlotX, PlotY);
                    old_x = PlotX;
                    old_y = PlotY;
                }

                if (plotEllipseAxes)
                {
                    plotPanel.DrawLine(penGridMajor2, Axis0X, Axis0Y, Axis180X, Axis180Y);
                    plotPanel.DrawLine(penGridMajor2, Axis90X, Axis90Y, Axis270X, Axis270Y);
                }
            }

            // Zoom hint labels come from the translation resources and sit at the top left.
            drawFont = new Font("Courier New", 7, FontStyle.Regular);
            plotPanel.DrawString(LanguageManagerFactory.LanguageManager.GetString("frmEventInfo.txtZoomIn"), drawFont, blackBrush, 6, 6);
            plotPanel.DrawString(LanguageManagerFactory.LanguageManager.GetString("frmEventInfo.txtZoomOut"), drawFont, blackBrush, 6, 18);
        }           // end the if diameter =0 part of the logic
    }
}

/// <summary>
/// Screen point and label for one plotted event; the plot sorts these by X.
/// </summary>
internal class Asteroid_OBS_Tags : IComparable
{
    private string tag;
    private float x;
    private float y;

    /// <summary>
    /// Ascending by X. The argument is cast without a check, so any other type throws
    /// InvalidCastException.
    /// </summary>
    public int CompareTo(object other)
    {
        return x.CompareTo(((Asteroid_OBS_Tags)other).X);
    }

    internal string Tag
    {
        get => tag;
        set => tag = value;
    }

    internal float X
    {
        get => x;
        set => x = value;
    }

    internal float Y
    {
        get => y;
        set => y = value;
    }
}
