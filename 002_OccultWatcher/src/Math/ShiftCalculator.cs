using System;
using System.Collections.Generic;
using System.Linq;
using AlriLin.Core.Events;
using OccultWatcher.WI_Alert.Core.Events;

namespace OccultWatcher.Math
{
    static class ShiftCalculator
    {
        /// <summary>
        /// Result of comparing two versions of a prediction. Value holds km on the ground when
        /// IsOnEarth; otherwise it is the magnitude of a signed shift, with the sign kept in
        /// Direction.
        /// </summary>
        internal class Shift
        {
            public static Shift NotShifted = new Shift(false);
            public static Shift InvalidShift = new Shift(false, false);

            internal readonly int Direction;
            internal readonly bool IsOnEarth;
            internal readonly bool HasShifted;
            internal readonly double Value = double.NaN;
            internal readonly double Bearing = double.NaN;
            internal readonly bool IsValid = true;

            private Shift(bool shifted)
            {
                this.HasShifted = false;
            }

            private Shift(bool shifted, Boolean isValud)
            {
                this.IsValid = false;
                this.HasShifted = true;
            }

            internal Shift(double distance, double bearing)
            {
                this.HasShifted = true;
                this.IsOnEarth = true;
                this.Value = distance;
                this.Bearing = bearing;
                // A zero distance is valid without a bearing, since a path that did not move has
                // no direction.
                this.IsValid = (!double.IsNaN(distance)) && (distance == 0 || !double.IsNaN(bearing));
            }

            internal Shift(double distance)
            {
                this.HasShifted = true;
                this.IsOnEarth = false;
                this.Value = System.Math.Abs(distance);
                this.Direction = double.IsNaN(distance) ? 0 : System.Math.Sign(distance);
                this.IsValid = !double.IsNaN(distance);
            }
        }

        /// <summary>
        /// Compares the two most recent versions. With one or no version the result is NotShifted.
        /// </summary>
        public static Shift ComputeShift(EventEntry eventEntry)
        {
            // A.- Retrieve the previous version of the event if any (if it's the first the row
            // doesn't determine the shift).
            List<EventEntry> allEvents = eventEntry.AllEventVersions();

            if (allEvents.Count > 1)
            {
                EventEntry nextEvent = allEvents[allEvents.Count - 1];
                EventEntry eventEntryPrevious = allEvents[allEvents.Count - 2];
                return ComputeShift(eventEntryPrevious, nextEvent);
            }
            else
            {
                // no previous
                return Shift.NotShifted;
            }
        }

        public static Shift ComputeShift(EventEntry previous, EventEntry next)
        {
            // B.- Retrieve the occelmnst we should have for the next event version
            // C.- Retrieve also for the previous the occelmnts we should have
            // D.- Retrieve all the lat&long calculated for the previous occelmnts
            // E.- Try to compute the shift using the bessel star and optionally if
            // that fails try to use alternative methods
            // F.- Negative or Positive Shift (or even better if we can compute the shift with the moon
            // using the bearing)

            try
            {
                // Check whether we have occelments for the next event version, even though some may fail
                // because seems they're not really calculated for the event
                if (next.Occelmnts != null &&
                    previous.Occelmnts != null &&
                    next.Occelmnts.EarthSemiDuration * previous.Occelmnts.EarthSemiDuration == 0)
                {
                    // Try to compute the shift using the bessel star
                    // Compute the distance for the star from the previous to the second occelment
                    double distance = System.Math.Sqrt(
                                        System.Math.Pow(next.Occelmnts.BessX - previous.Occelmnts.BessX, 2) +
                                        System.Math.Pow(next.Occelmnts.BessY - previous.Occelmnts.BessY, 2));

                    double xOrtoBesselStarPrevious = previous.Occelmnts.BessX + previous.Occelmnts.BessXPrim + previous.Occelmnts.BessXSec;
                    double yOrtoBesselStarPrevious = previous.Occelmnts.BessY + previous.Occelmnts.BessYPrim + previous.Occelmnts.BessYSec;

                    double hypotenuse = System.Math.Sqrt(
                        System.Math.Pow(previous.Occelmnts.BessX - xOrtoBesselStarPrevious, 2) +
                        System.Math.Pow(previous.Occelmnts.BessY - yOrtoBesselStarPrevious, 2));

                    double angleSeno = (yOrtoBesselStarPrevious - previous.Occelmnts.BessY) / hypotenuse;
                    double angleSenoSecond = (next.Occelmnts.BessY - previous.Occelmnts.BessY) / distance;
                    // The sign comes from comparing the sine of the shift direction with that of
                    // the star's motion.
                    double shift = ((angleSenoSecond > angleSeno) ? -1 : 1) * distance * 6378.137;

                    return new Shift(shift);
                }
                else
                {
                    PathInterpolator thisPathInterpolator = new PathInterpolator(previous);
                    PathInterpolator.PathEntry firstInterpolatedEntry = thisPathInterpolator.GetInterpolatedValueByLongAndLat(OccultWatcher.Config.OWConfig.Instance.ObserverSiteLongitude, OccultWatcher.Config.OWConfig.Instance.ObserverSiteLatitude, previous.AsteroidName);

                    thisPathInterpolator = new PathInterpolator(next);
                    PathInterpolator.PathEntry secondInterpolatedEntry = thisPathInterpolator.GetInterpolatedValueByLongAndLat(OccultWatcher.Config.OWConfig.Instance.ObserverSiteLongitude, OccultWatcher.Config.OWConfig.Instance.ObserverSiteLatitude, next.AsteroidName);

                    double longFirst = firstInterpolatedEntry.Longitude;
                    double latFirst = firstInterpolatedEntry.Latitude;
                    double longSecond = secondInterpolatedEntry.Longitude;
                    double latSecond = secondInterpolatedEntry.Latitude;

                    // If the path does not pass the observer's longitude and latitude, falls back
                    // to the centre-line point at time zero of each version.
                    if (double.IsNaN(longFirst) || double.IsNaN(latFirst) ||
                        double.IsNaN(longSecond) || double.IsNaN(latSecond))
                    {
                        // Try with FundPlane
                        if (previous.Occelmnts == null ||
                                  next.Occelmnts == null)
                        {
                            // this is not even an occultation for us...
                            return ShiftCalculator.Shift.InvalidShift;
                        }
                        // vamos a calcular la latitud y longitud de la mínima distancia...
                        bool minFound;
                        FundPlane.CentrePathByTime(previous.Occelmnts, 0, 0, out minFound, out latFirst, out longFirst);
                        FundPlane.CentrePathByTime(next.Occelmnts, 0, 0, out minFound, out latSecond, out longSecond);
                    }

                    double bearing;
                    double distanceDiff = PathInterpolator.GetDistance(longFirst, latFirst, longSecond, latSecond, out bearing);
                    return new Shift(distanceDiff, bearing);
                }
            }
            catch (PathInterpolator.NoMinimumException)
            {
                return ShiftCalculator.Shift.InvalidShift;
            }
        }
    }
}
