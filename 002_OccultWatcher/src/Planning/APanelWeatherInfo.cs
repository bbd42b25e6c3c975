using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace OccultWatcher.Planning
{
	/// <summary>
	/// The 7timer ASTRO forecast of a place as the apanel page gives it: a product with its UT
	/// start time (init, yyyyMMddHH) and one dataseries per 3-hour step (timepoint in hours after
	/// init) with cloudcover (1-9), lifted_index, temp2m (Celsius) and wind10m/speed (1-8).
	/// A value for a time is the one of the nearest step; a time more than one step away from
	/// every step throws.
	/// </summary>
	class APanelWeatherInfo
	{
		private const double STEP_HOURS = 3;

		private List<DateTime> m_Times = new List<DateTime>();
		private List<XmlNode> m_Steps = new List<XmlNode>();

		public APanelWeatherInfo(string apanelWeather)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(apanelWeather);
			DateTime init = DateTime.ParseExact(doc.SelectSingleNode("/product/@init").Value, "yyyyMMddHH", CultureInfo.InvariantCulture);
			foreach (XmlNode step in doc.SelectNodes("/product/dataseries"))
			{
				m_Times.Add(init.AddHours(int.Parse(step.Attributes["timepoint"].Value, CultureInfo.InvariantCulture)));
				m_Steps.Add(step);
			}
		}

		public int GetCloudCoverForTime(DateTime timeUT)
		{
			return GetValueForTime(timeUT, "cloudcover");
		}

		public int GetLiftedIndexForTime(DateTime timeUT)
		{
			return GetValueForTime(timeUT, "lifted_index");
		}

		public int GetAirTemperatureInCelsiusForTime(DateTime timeUT)
		{
			return GetValueForTime(timeUT, "temp2m");
		}

		public int GetWindStrengthForTime(DateTime timeUT)
		{
			return GetValueForTime(timeUT, "wind10m/speed");
		}

		private int GetValueForTime(DateTime timeUT, string valuePath)
		{
			int nearest = -1;
			for (int i = 0; i < m_Times.Count; i++)
			{
				if (nearest == -1 || System.Math.Abs((m_Times[i] - timeUT).TotalHours) < System.Math.Abs((m_Times[nearest] - timeUT).TotalHours))
					nearest = i;
			}
			if (nearest == -1 || System.Math.Abs((m_Times[nearest] - timeUT).TotalHours) > STEP_HOURS)
				throw new ArgumentOutOfRangeException("timeUT", timeUT, "No forecast for this time");

			return int.Parse(m_Steps[nearest].SelectSingleNode(valuePath).InnerText.Trim(), CultureInfo.InvariantCulture);
		}
	}
}
