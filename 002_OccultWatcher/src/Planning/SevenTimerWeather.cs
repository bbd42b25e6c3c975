/*
 * Fetches a 7Timer weather panel for a location and reduces it, through the APanelWeatherInfo
 * parser, to four numbers for a given UT time. Failures become sentinel values rather than
 * exceptions.
 */
using System;
using System.Net;
using System.IO;
using System.Globalization;

namespace OccultWatcher.Planning
{
	class SevenTimerWeather
	{
		/// <summary>
		/// On any exception, including network errors, timeouts and parse failures, cloud cover,
		/// lifted index and wind become -1 and temperature becomes int.MinValue, since -1 °C is a
		/// real reading.
		/// </summary>
		public static void WeatherForcasteForLocation(double lng, double lat, DateTime timeUT, out int cloudCover, out int liftedIndex, out int airTemp, out int wind)
		{
			try
			{
				string apanelWeather = Get7TimerWeatherForLocation(lng, lat);
				APanelWeatherInfo weather = new APanelWeatherInfo(apanelWeather);
				// Scaled by 10/8 and clamped to 0..10. A source value of 5 gives 6.25, which
				// rounds to 6. System.Math.Round rounds halves to even, so 2 gives 2.5, which rounds to
				// 2.
				cloudCover = System.Math.Max(0, System.Math.Min(10, (int)System.Math.Round(10.0 * weather.GetCloudCoverForTime(timeUT) / 8.0)));
				liftedIndex = weather.GetLiftedIndexForTime(timeUT);
				airTemp = weather.GetAirTemperatureInCelsiusForTime(timeUT);
				wind = weather.GetWindStrengthForTime(timeUT);
			}
			catch(Exception)
			{
				cloudCover = -1;
				liftedIndex = -1;
				airTemp = int.MinValue;
				wind = -1;
			}			
		}

		private static string Get7TimerWeatherForLocation(double lng, double lat)
		{
			// Invariant culture keeps the decimal point, so a longitude of 12.5 is not sent as
			// 12,5 under a comma locale.
			string url = String.Format("http://7timer.y234.cn/V3/exe/apanel_pure.php?lon={0}&lat={1}&en", lng.ToString(CultureInfo.InvariantCulture), lat.ToString(CultureInfo.InvariantCulture));
			HttpWebRequest wr = (HttpWebRequest) WebRequest.Create(url);
			wr.UserAgent = "OccultWatcher 3.2";
			// 120000 ms is two minutes; GetResponse blocks the calling thread until the reply
			// arrives or this runs out.
			wr.Timeout = 120000;
			WebResponse response = wr.GetResponse();

			using (Stream receiveStream = response.GetResponseStream())
				using (TextReader streamReader = new StreamReader(receiveStream))
			        return streamReader.ReadToEnd();
		}	
	}
}
