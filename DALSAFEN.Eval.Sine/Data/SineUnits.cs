using DALSAFEN.Eval.Common;

namespace DALSAFEN.Eval.Sine.Data
{
	/// <summary>
	/// These are the sine units. Every switch between unit systems also rebuilds the graph axis
	/// title and the tracker text, so the labels match the new acceleration, velocity and
	/// displacement units.
	/// </summary>
	internal sealed class SineUnits : Units
	{
		public SineUnits()
		{
			// This calls an overridable method from the constructor. The class is sealed, so the
			// override that runs is always this one.
			this.SetToGeneral();
		}

		public override void SetToGeneral()
		{
			base.SetToGeneral();
			this.UpdateGraphTracker();
		}

		public override void SetToImperial()
		{
			base.SetToImperial();
			this.UpdateGraphTracker();
		}

		public override void SetToMetric()
		{
			base.SetToMetric();
			this.UpdateGraphTracker();
		}

		private void UpdateGraphTracker()
		{
			base.YAxisTitle = Resources.Lookup.tE1kD1vbB(-(1198495015) ^ -1198491491) + base.Acceleration + Resources.Lookup.tE1kD1vbB(-1672059600 ^ -1672054956);
			base.TrackerFormat = string.Concat(new string[]
			{
				Resources.Lookup.tE1kD1vbB(-210657025 ^ -210652529),
				base.Acceleration,
				Resources.Lookup.tE1kD1vbB(-1354475795 + -405776651 ^ -1760247998),
				base.Velocity,
				Resources.Lookup.tE1kD1vbB(-1527528380 + 1480547135 ^ -46985923),
				base.Displacement,
				Resources.Lookup.tE1kD1vbB(37035625 >> 1 ^ 18521552)
			});
		}
	}
}
