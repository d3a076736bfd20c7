/*
 * A date window whose ends can be open: DateTime.MinValue and MaxValue mean no bound. These are
 * written to XML and read from JSON as empty strings through the yyyy/MM/dd string properties.
 * IsActive tests DateHelper's current date against both ends, inclusively.
 */
using System;
using System.Xml.Serialization;
using DLC.Marshalling;
using SimpleJSON;

namespace DLC
{
	public class DateFrame
	{
		[XmlIgnore]
		public DateTime StartDate = DateTime.MinValue;

		[XmlIgnore]
		public DateTime EndDate = DateTime.MaxValue;

		public DateFrame()
		{
			StartDateString = string.Empty;
			EndDateString = string.Empty;
			StartDate = DateTime.MinValue;
			EndDate = DateTime.MaxValue;
		}

		public DateFrame(DateTime start, DateTime end)
			: this()
		{
			StartDate = start;
			EndDate = end;

		}

		public DateFrame(JSONNode node)
			: this()
		{
			StartDateString = node["start_date"];
			EndDateString = node["end_date"];
		}

		/// <summary>
		/// Both ends lie one year back, so IsActive is false.
		/// </summary>
		public static DateFrame Expired
		{
			get
			{
				return new DateFrame(DateTime.Now.AddYears(-1), DateTime.Now.AddYears(-1));
			}
		}

		[XmlIgnore]
		public bool IsActive
		{
			get
			{
				DateTime now = DateHelper.GetCurrentDateAsDateTime();
				// Inclusive: a current date equal to either bound counts as active.
				return DateTime.Compare(now, StartDate) >= 0 && !(DateTime.Compare(now, EndDate) > 0);
			}
		}

		[XmlElement("StartDateString")]
		public string StartDateString
		{
			get
			{
				if (StartDate.Equals(DateTime.MinValue) )
				{
					return string.Empty;
				}

				return StartDate.ToString("yyyy/MM/dd");
			}
			set
			{
				// Null or empty leaves the bound unchanged, so a missing JSON key or an empty XML
				// element keeps it open.
				if (!string.IsNullOrEmpty(value))
				{
					StartDate = DateHelper.ParseStringToDate(value);
				}
			}
		}

		[XmlElement("EndDateString")]
		public string EndDateString
		{
			get
			{
				if (EndDate.Equals(DateTime.MaxValue) )
				{
					return string.Empty;
				}

				return EndDate.ToString("yyyy/MM/dd");
			}
			set
			{
				if (!string.IsNullOrEmpty(value))
				{
					EndDate = DateHelper.ParseStringToDate(value);
				}
			}
		}

		/// <summary>
		/// Copied through the date strings, so only the date part is carried, and an open bound in
		/// the source leaves this frame's bound unchanged.
		/// </summary>
		public void Update(DateFrame dateFrame)
		{
			StartDateString = dateFrame.StartDateString;
			EndDateString = dateFrame.EndDateString;
		}
	}
}
