/*
 * Specializes the shared main view model for sine profiles. The constructor sets the profile type,
 * file filter, units and profile view model, and the overrides open the about, reports and profile
 * dialogs. CheckProfileLimits builds warning text, and CalculateRequirements derives the required
 * motion and force from the profile and vibrator data; both do nothing until the system is valid.
 */
using System.Windows;
using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Common.Views;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.Sine.Data;
using DALSAFEN.Eval.Sine.Reports;
using DALSAFEN.Eval.Sine.Views;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Sine.ViewModels
{
	/// <summary>
	///     SineViewModel class provides the ViewModel side of the MainWindow MVVM pattern for the
	///     DALSAFEN.Eval.Sine (v2) application.
	/// </summary>
	// ReSharper disable once ClassNeverInstantiated.Global
	public class SineViewModel : MainViewModel
	{
		public SineViewModel()
		{
			ProfileType = ProfileType.Sine;
			ProjectFileFilter = "Sine Files (*.vto)|*.vto";
			Units = new SineUnits();
			ProfileViewModel = new SineProfileViewModel(Units);
		}

		protected override void DoAboutBox()
		{
			var aboutViewModel = new AboutViewModel(ProfileType);
			OnShowView(new AboutView(aboutViewModel), true);
		}

		protected override void DoShowReports()
		{
			var reportsViewModel = new SineReportsViewModel(this, SystemData);
			OnShowView(new SineReportsView(reportsViewModel), true);
		}

		// ReSharper disable once RedundantOverriddenMember
		protected override void DoDefineProfile()
		{
			OnShowView(new SineProfileView(ProfileViewModel), true);
			// A cancelled dialog leaves ProfileValid and the last results untouched.
			if(ProfileViewModel.Cancelled)
				return;
			ProfileValid = ProfileViewModel.ProfileValid;
			DoReCalculate();
		}

		protected override void CheckProfileLimits()
		{
			if(!SystemValid)
				return;
			// ErrorMessage is rebuilt on each call, starting as null unless the description is
			// exactly "MB"; appending to null yields just the payload text.
			ErrorMessage = "MB" == SystemData.Vibrator.Description
				               // ReSharper disable once StringLiteralTypo
				               ? $"Warning: THD may be slightly higher than expected due to the {SystemData.Vibrator.Description}'s non linearity.\n"
				               : null;
			if(UserLoad > SystemData.Vibrator.MaxPayLoad)
				// ReSharper disable once StringLiteralTypo
				ErrorMessage += $"Maximum PayLoad for {SystemData.Vibrator.Description} is {SystemData.Vibrator.MaxPayLoad}";
		}

		protected override void CalculateRequirements()
		{
			if(!SystemValid)
				return;
			var bodyMass = SystemData.Vibrator.BodyMass;
			var totalArmatureMass = SystemData.Vibrator.ArmatureMass + UserLoad;
			// Isolated trunnion: the body moves too, so for armature plus load 20 and body 180,
			// displacement 10 becomes 10 × (1 + 20/180) ≈ 11.11.
			if(IsIsolatedTrunnion)
				TotalDisplacement = ProfileViewModel.Displacement * (1 + totalArmatureMass / bodyMass);
			else
				TotalDisplacement = ProfileViewModel.Displacement;
			TotalVelocity = ProfileViewModel.Velocity;
			TotalAcceleration = ProfileViewModel.Acceleration;
			// Force is the armature-plus-load mass times the acceleration, scaled by the unit
			// factors MpsOrGn and Strength.
			TotalForce =
				TotalAcceleration / Units.MpsOrGn * totalArmatureMass / Units.Strength;
		}
	}
}
