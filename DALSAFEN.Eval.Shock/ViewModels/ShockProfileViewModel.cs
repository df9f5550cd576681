using System.Xml.Linq;
using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Shock.Data;

namespace DALSAFEN.Eval.Shock.ViewModels {
    /// <summary>
    /// Used to maintain the Shock profile
    /// </summary>
    public class ShockProfileViewModel : ProfileViewModel {
        #region properties
        /// <summary>
        /// The pulse duration
        /// </summary>
        public double PulseDuration { get; set; }

        /// <summary>
        /// The prepost pulse percent
        /// </summary>
        public double PrePostPercent { get; set; }

        /// <summary>
        /// The test item acceleration
        /// </summary>
        public double TotalAcceleration { get; set; }

        /// <summary>
        /// The main pulse setup
        /// </summary>
        public MainPulse MainPulse { get; set; }

        /// <summary>
        /// The prepost pulse setup
        /// </summary>
        public PrePostPulse PrePostPulse { get; set; }
        #endregion

        #region io

        /// <summary>
        /// Stores the profile attributes to xml
        /// </summary>
        public override XElement ToXml() {
            var xml = new XElement("Profile");

            // Enum values are written as their names by SetAttributeValue; FromXml reads them back
            // by the same attribute names.
            xml.SetAttributeValue("TotalAcceleration", TotalAcceleration);
            xml.SetAttributeValue("PulseDuration", PulseDuration);
            xml.SetAttributeValue("PrePostPercent", PrePostPercent);
            xml.SetAttributeValue("MainPulse", MainPulse);
            xml.SetAttributeValue("PrePostPulse", PrePostPulse);

            return xml;
        }

        /// <summary>
        /// Retrieves the profile attributes from xml
        /// </summary>
        public override void FromXml(XElement xml) {
            // Attributes are read by the names ToXml writes; reading order differs but does not
            // matter since each is independent.
            TotalAcceleration = xml.GetAttributeValue<double>("TotalAcceleration");
            PulseDuration = xml.GetAttributeValue<double>("PulseDuration");
            PrePostPercent = xml.GetAttributeValue<double>("PrePostPercent");
            PrePostPulse = xml.GetAttributeValue<PrePostPulse>("PrePostPulse");
            MainPulse = xml.GetAttributeValue<MainPulse>("MainPulse");
            // A loaded profile is marked valid without calling VerifyProfile, which this class
            // does not support.
            ProfileValid = true;
        }
        #endregion

        /// <summary>
        /// Shock profiles hold single values rather than rows, so the table and graph operations of
        /// the base class are not supported and throw if invoked.
        /// </summary>
        protected override void DoInsertRow() {
            throw new System.NotSupportedException();
        }

        protected override void DoDeleteRow() {
            throw new System.NotSupportedException();
        }

        protected override void DoDisplayGraph() {
            throw new System.NotSupportedException();
        }

        protected override void DoClearProfile() {
            throw new System.NotSupportedException();
        }

        protected override bool VerifyProfile() {
            throw new System.NotSupportedException();
        }
    }
}
