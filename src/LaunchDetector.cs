using System;
using System.Collections.Generic;

namespace SkySonde_Processor
{
	/// <summary>
	/// Stateful. Call TestForLaunchDetection once per sample in time order; after it returns true,
	/// read the reason, status and rollback count.
	/// </summary>
	public class LaunchDetector
	{
		public LaunchDetector()
		{
		}

		public string ReasonForFlightModeSwitch
		{
			get { return this.reasonForFlightModeSwitch; }
		}

		public string StatusText
		{
			get { return this.statusText; }
		}

		public uint PointsToRollBack
		{
			get { return this.pointsToRollBack; }
		}

		/// <summary>
		/// Tests for two different conditions that trigger launch detection.  At least 15 of the 16 differences
		/// between the last 17 pressure values must show a pressure decrease, or four consecutive altitude
		/// differences over the last 30 values must each be at least 30.
		/// </summary>
		/// <returns>True if we have met the conditions</returns>
		public bool TestForLaunchDetection(double pressure, double altitude, DateTime currentUTCDateTime)
		{
			// Test 1: See if the pressure decreases across the last 17 measurements
			this.pressureList.AddLast(pressure);

			// Runs from the 18th call on, over the newest 17 values.
			if (this.pressureList.Count > 17)
			{
				this.pressureList.RemoveFirst();

				int pressureDifferenceCount = 0;
				LinkedListNode<double> pressureNode = this.pressureList.First;
				for (int i = 0; i < 16; ++i)
				{
					double pastPressure = pressureNode.Value;
					pressureNode = pressureNode.Next;
					double currentPressure = pressureNode.Value;
					// Equal consecutive pressures count as not decreasing, and at most one such
					// step is tolerated.
					if (currentPressure - pastPressure < 0)
						++pressureDifferenceCount;
				}

				if (pressureDifferenceCount >= 15)
				{
					this.reasonForFlightModeSwitch = "pressure differences at " + currentUTCDateTime.ToLongTimeString();
					this.statusText = "Switching to flight mode (from pressure differences) at " + currentUTCDateTime.ToShortTimeString();
					this.pointsToRollBack = 16;

					// Returning here skips appending this call's altitude, so the altitude window
					// misses this sample.
					return true;
				}
			}

			// Test 2: See if we meet minimum altitude difference criteria across the last 30 values
			this.altitudeList.AddLast(altitude);

			if (this.altitudeList.Count > 30)
			{
				this.altitudeList.RemoveFirst();
				LinkedListNode<double> firstAltitude = this.altitudeList.First;
				// With the window as indices 0..29, this pairs 0–26, 1–27, 2–28 and 3–29, each
				// spanning 26 samples. A steady rise of 1.2 per sample gives 31.2 and triggers,
				// while 1.1 gives 28.6 and does not. The differences are absolute, so a steady
				// fall also triggers.
				LinkedListNode<double> lastAltitude = this.altitudeList.Last.Previous.Previous.Previous;

				double firstAbsoluteAltitudeDifference = Math.Abs(lastAltitude.Value - firstAltitude.Value);

				firstAltitude = firstAltitude.Next;
				lastAltitude = lastAltitude.Next;
				double secondAbsoluteAltitudeDifference = Math.Abs(lastAltitude.Value - firstAltitude.Value);

				firstAltitude = firstAltitude.Next;
				lastAltitude = lastAltitude.Next;
				double thirdAbsoluteAltitudeDifference = Math.Abs(lastAltitude.Value - firstAltitude.Value);

				firstAltitude = firstAltitude.Next;
				lastAltitude = lastAltitude.Next;
				double fourthAbsoluteAltitudeDifference = Math.Abs(lastAltitude.Value - firstAltitude.Value);

				if ((firstAbsoluteAltitudeDifference >= 30.0) && (secondAbsoluteAltitudeDifference >= 30.0) &&
					(thirdAbsoluteAltitudeDifference >= 30.0) && (fourthAbsoluteAltitudeDifference >= 30.0))
				{
					this.reasonForFlightModeSwitch = "altitude difference at " + currentUTCDateTime.ToLongTimeString();
					this.statusText = "Switching to flight mode (from altitude difference) at " + currentUTCDateTime.ToShortTimeString();
					this.pointsToRollBack = 30;

					return true;
				}
			}

			return false;
		}

		private LinkedList<double> pressureList = new LinkedList<double>();
		private LinkedList<double> altitudeList = new LinkedList<double>();
		private string reasonForFlightModeSwitch = "";
		private string statusText = "";
		private uint pointsToRollBack = 0;
	}
}
