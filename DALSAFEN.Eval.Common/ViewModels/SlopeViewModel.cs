/*
 * Edits the slope of one profile segment, the one running from the point at index to the next
 * point. The constructor copies that segment's slope, both PSD values and both frequencies.
 * Calculate recomputes one PSD from the slope while holding the lower or upper value fixed.
 * Closing writes the results back into the shared list and clears every other point's slope.
 */
using System;
using System.Collections.Generic;
using DALSAFEN.Eval.Common.Data;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Common.ViewModels
{
	public class SlopeViewModel : ViewModelBase
	{
		private readonly IList<IRandomData> m_profileData;
		private readonly int m_index;
		private readonly ISyncCommand m_calculate;
		private readonly ISyncCommand m_close;

		private double m_slope;
		private double m_psd1;
		private double m_psd2;
		private bool m_fixLower;
		private bool m_autoCalculate;
		private readonly Units m_units;
		private readonly double m_hz1;
		private readonly double m_hz2;

		/// <summary>
		/// Initializes a new instance of the <see cref="SlopeViewModel"/> class.
		/// </summary>
		public SlopeViewModel()
		{
			m_close = new DelegateCommand(DoCloseView);
			m_calculate = new DelegateCommand(DoCalculate);
			FixLower = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SlopeViewModel"/> class.
		/// </summary>
		public SlopeViewModel(IList<IRandomData> profileData, int index, Units units) : this()
		{
			m_units = units;

			AutoCalculate = false;

			// Reads entries at index and index + 1, so index must be at most Count - 2 or the list
			// indexer throws.
			Slope = profileData[index].Slope;

			PSD1 = profileData[index].PSD;
			PSD2 = profileData[index + 1].PSD;

			m_hz1 = profileData[index].Frequency;
			m_hz2 = profileData[index + 1].Frequency;

			m_profileData = profileData;
			m_index = index;
		}

		public ISyncCommand Close => m_close;

		public ISyncCommand Calculate => m_calculate;

		public Units Units => m_units;

		public double Hz1 => m_hz1;

		public double Hz2 => m_hz2;

		public double Slope
		{
			get => m_slope;
			set => SetValue(ref m_slope, value);
		}

		public double PSD1
		{
			get => m_psd1;
			set => SetValue(ref m_psd1, value);
		}

		public double PSD2
		{
			get => m_psd2;
			set => SetValue(ref m_psd2, value);
		}

		public bool FixLower
		{
			get => m_fixLower;
			set => SetValue(ref m_fixLower, value);
		}

		public bool AutoCalculate
		{
			get => m_autoCalculate;
			set => SetValue(ref m_autoCalculate, value);
		}

		//// THIS IS THE REGION FOR CHILD CLASS IMPLEMENTATION ////

		private void DoCalculate()
		{
			// Counts octaves as log10(Hz2/Hz1)/log10(2), multiplies by Slope and divides by 10 to
			// get a power of ten. For example, Hz1 20, Hz2 40 and Slope 3 give exponent 0.3, so
			// with FixLower set, PSD1 0.01 becomes PSD2 of about 0.01995.
			var exponent = Slope * (Math.Log(Hz2 / Hz1) / Math.Log(10d)) / (10d * (Math.Log(2) / Math.Log(10d)));

			if (FixLower)
				PSD2 = PSD1 * Math.Pow(10, exponent);
			else
				PSD1 = PSD2 / Math.Pow(10, exponent);
		}

		private void DoCloseView()
		{
			// Every point's slope is zeroed first, so after closing only the edited segment's
			// start point carries a slope.
			foreach (var item in m_profileData)
			{
				item.Slope = 0.0;
			}

			m_profileData[m_index].Slope = Slope;
			m_profileData[m_index].PSD = PSD1;
			m_profileData[m_index + 1].PSD = PSD2;

			OnCloseView();
		}
	}
}
