using System.Reflection;
using DALSAFEN.Eval.Data;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Common.ViewModels
{
	public class AboutViewModel : ViewModelBase
	{
		private readonly ISyncCommand m_close;
		private readonly string m_description;
		private readonly string m_toolVersion;
		private readonly string m_appVersion;
		private readonly string m_dbVersion;
		private readonly string m_copyright;

		/// <summary>
		/// Initializes a new instance of the <see cref="AboutViewModel"/> class.
		/// </summary>
		public AboutViewModel()
		{
			m_close = new DelegateCommand(OnCloseView);

			m_description = "VIBRATION ENVIRONMENTAL EVALUATION";
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="AboutViewModel"/> class.
		/// </summary>
		public AboutViewModel(ProfileType type) : this()
		{
			// Overwrites the description set by the chained parameterless constructor, which
			// always runs first.
			m_description = string.Format("VIBRATION ENVIRONMENTAL {0}", type);

			// The calling assembly holds the code that invoked this constructor, and the entry
			// assembly below is the process's starting executable, so the two versions can differ.
			var version = Assembly.GetCallingAssembly().GetName().Version;
			m_appVersion = string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);

			var buildVersion = Assembly.GetEntryAssembly().GetName().Version;
			m_toolVersion = string.Format("{0}.{1}.{2}", buildVersion.Major, buildVersion.Minor, buildVersion.Build);

			m_dbVersion = new CommonQueries().GetDatabaseVersion();

			// The entry assembly's Build number is added as a day count to this base, and only the
			// resulting year is kept. A Build of 0 yields the base year itself.
			var copyrightYear = new System.DateTime(2000, 1, 1);
			copyrightYear = copyrightYear.AddDays(buildVersion.Build);
			m_copyright = copyrightYear.Year.ToString();
		}

		public ISyncCommand Close => m_close;

		public string Description => m_description;

		public string ToolVersion => m_toolVersion;

		public string AppVersion => m_appVersion;

		public string DbVersion => m_dbVersion;

		public string Copyright => m_copyright;
	}
}
