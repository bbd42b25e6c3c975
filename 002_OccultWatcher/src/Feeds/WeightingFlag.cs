/*
 * Lists the factors that events can be weighted by, with fixed numbers from 0 to 6.
 */
using OccultWatcher.Config;

namespace OccultWatcher.Feeds
{
  internal enum WeightingFlag
  {
    FeedWeight = 0,
    FeedRegion = 1,
    PredictionError = 2,
    OrbitFitSource = 3,
    StarCoordinatesSource = 4,
    DateComputed = 5,
    GeographicalDistance = 6
  }
}
