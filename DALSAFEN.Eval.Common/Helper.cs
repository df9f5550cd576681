/*
 * A static helper that identifies the machine, shows styled message boxes, sends mail through
 * Outlook COM automation and checks a file-based licence. Licence checking runs VerifyUser →
 * GetHostIDs → per-adapter XML file → Security.Encrypt hash and hardware comparison → VerifyDate.
 * VerifyDate combines the local clock, GetInternetDateTime (which calls CheckInternetAccess first)
 * and CheckExecutionDate. The only state kept between calls is a hidden timestamp file in the
 * per-user local application data folder, which CheckExecutionDate reads and rewrites. When
 * verification fails, the user is asked through ShowErrorYesNo and may be sent to
 * SpawnRequestLicence.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Annotations;
using System.Diagnostics;
using System.Xml.Linq;
using System.Management;
using DALSAFEN.WPF.Styles;

namespace DALSAFEN.Eval.Common
{
    public static class Helper
    {
        public static IEnumerable<DriveInfo> GetRemovableDrives()
        {
            // Drives that are not ready, such as an empty card reader, are dropped so that reading
            // VolumeLabel later does not fail.
            return DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable && d.IsReady);
        }

        public static IEnumerable<string> GetRemovableDriveNames()
        {
            // Produces text such as " Device: E:\ Label: STICK", with a leading space, for display
            // rather than parsing.
            return GetRemovableDrives().Select(d => @" Device: " + d.Name + @" Label: " + d.VolumeLabel);
        }

        public static string GetEventLogFilePath()
        {
            var localAppDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            // When there is no entry assembly, as can happen under a test host, the calling
            // assembly's name is used instead, so the folder name always comes from some assembly.
            var entryAssemblyName = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ??
                                   System.Reflection.Assembly.GetCallingAssembly().GetName().Name;
            return System.IO.Path.Combine(localAppDataPath, entryAssemblyName);
        }

        /// <summary>
        /// This is a lazy iterator, so adapters are enumerated again each time a caller walks the
        /// result; VerifyUser and the other licence methods each do so.
        /// </summary>
        public static IEnumerable<string> GetHostIDs(bool descriptions = false)
        {
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Bluetooth is matched case-insensitively, while Miniport and WAN must match case
                // exactly. An adapter described as "wan link" is therefore kept.
                if (nic.Description.Contains(@"BlueTooth", StringComparison.OrdinalIgnoreCase) ||
                    nic.Description.Contains(@"Miniport", StringComparison.Ordinal) ||
                    nic.Description.Contains(@"WAN", StringComparison.Ordinal)) continue;

                if (descriptions)
                {
                    // PhysicalAddress.ToString gives uppercase hex with no separators, so the same
                    // text serves as the licence file name and the MacHost value.
                    yield return $@"{nic.GetPhysicalAddress()} - {nic.Description}";
                }
                else
                {
                    yield return nic.GetPhysicalAddress().ToString();
                }
            }
        }

        public static string GetMachineName()
        {
            try
            {
                return Environment.MachineName;
            }
            catch (SystemException)
            {
                return null;
            }
        }

        public static bool IsDomainBELROFENWorld()
        {
            try
            {
                // The domain name is lower-cased before a fixed-text containment test. Any
                // SystemException, for example when no domain can be read, yields false.
                return Environment.UserDomainName.ToLower().Contains("hbkworld");
            }
            catch (SystemException)
            {
                return false;
            }
        }

        public static string GetBaseBoardSerialNumber()
        {
            using (ManagementObjectSearcher mbs = new ManagementObjectSearcher(@"SELECT * FROM Win32_BaseBoard"))
            {
                // Only the first WMI object is consulted: its SerialNumber is returned, even when
                // null. Later boards are read only if that first read throws.
                foreach (ManagementObject mo in mbs.Get())
                {
                    try
                    {
                        return (string)mo.Properties[@"SerialNumber"].Value;
                    }
                    catch (SystemException)
                    {
                        // ignored
                    }
                }
            }
            // Also returned when the query yields no objects at all.
            return @"BIOS Not Found";
        }

        public static string GetDriveSerialNumber()
        {
            using (var searcher = new ManagementObjectSearcher(@"SELECT * FROM Win32_DiskDrive"))
            {
                // As with the base board, the first disk that returns without throwing wins.
                // VerifyUser compares this value against the licence's HardDrive element, so which
                // disk WMI lists first matters.
                foreach (ManagementObject wmi_HD in searcher.Get())
                {
                    try
                    {
                        return (string)wmi_HD.Properties[@"SerialNumber"].Value;
                    }
                    catch (SystemException)
                    {
                        // ignored
                    }
                }
            }
            return @"Hard Drive Not Found";
        }

        public static string GetNetworkAddress()
        {
            try
            {
                foreach (IPAddress ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                {
                    // Only the first IPv4 address is returned; IPv6 addresses are skipped. DNS or
                    // socket failures give "Unknown".
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return ip.ToString();
                    }
                }
            }
            catch (SystemException)
            {
                // ignored
            }
            return "Unknown";
        }

        #region View Helpers

        public static DateTime GetInternetDateTime()
        {
            try
            {
                // The ping is checked first so that an unreachable network returns
                // DateTime.MinValue quickly instead of waiting on the TCP connect.
                if (!CheckInternetAccess()) return DateTime.MinValue;

                using (TcpClient tcpClient = new TcpClient())
                {
                    var asyncResult = tcpClient.BeginConnect(@"time.nist.gov", 13, null, null);
                    // Waits at most 2000 ms for the connection on the daytime port. On timeout,
                    // control falls through to return DateTime.MinValue.
                    if (asyncResult.AsyncWaitHandle.WaitOne(2000, false))
                    {
                        tcpClient.EndConnect(asyncResult);
                        using (StreamReader sr = new StreamReader(tcpClient.GetStream()))
                        {
                            // Takes 17 characters from offset 7 of the reply, which must match
                            // yy-MM-dd HH:mm:ss. AssumeUniversal without AdjustToUniversal returns
                            // local time, so the result can be compared with DateTime.Now in
                            // VerifyDate. A short or malformed reply throws and is caught below.
                            return DateTime.ParseExact(sr.ReadToEnd().Substring(7, 17), @"yy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal);
                        }
                    }
                }
            }
            catch (SystemException)
            {
                // ignored
            }
            return DateTime.MinValue;
        }

        public static string GetUserDisplayName()
        {
            try
            {
                return UserPrincipal.Current.DisplayName;
            }
            catch (SystemException)
            {
                return @"Display Name";
            }
        }

        public static UserPrincipal GetActiveDirectoryUser(string userName)
        {
            // Query by example: a principal with only SamAccountName set acts as the search filter
            // for the domain context.
            using (UserPrincipal userPrincipal = new UserPrincipal(new PrincipalContext(ContextType.Domain)) { SamAccountName = userName })
            using (var prs = new PrincipalSearcher(userPrincipal))
            {
                return (prs.FindOne() as UserPrincipal);
            }
        }

        public static bool ShowMessage(MVVM.ShowMessageEventArgs e)
        {
            // Only the Question case writes e.Result. Other icons return whatever e.Result already
            // held, and an unknown icon throws instead of showing anything.
            switch (e.Icon)
            {
                case MVVM.ShowMessageIcon.Error:
                    ShowError(e.Message);
                    break;
                case MVVM.ShowMessageIcon.Warning:
                    ShowWarning(e.Message);
                    break;
                case MVVM.ShowMessageIcon.Information:
                    ShowInformation(e.Message);
                    break;
                case MVVM.ShowMessageIcon.Question:
                    // The caller's Default is mapped to a boolean, so only Yes makes Yes the
                    // default button; any other value makes No the default.
                    e.Result = ShowQuestion(e.Message, e.Default == MessageBoxResult.Yes);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(@"Icon");
            }
            return e.Result;
        }

        public static void ShowWarning(string message)
        {
            DALSAFEN.WPF.Styles.MessageBox.Show(message, @"Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowError(string message)
        {
            DALSAFEN.WPF.Styles.MessageBox.Show(message, @"Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowInformation(string message)
        {
            DALSAFEN.WPF.Styles.MessageBox.Show(message, @"Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public static void ShowInformation(string message, string hyperlink)
        {
            // The hyperlink is passed to the styled MessageBox overload that takes it as the
            // second argument; the caption stays "Information".
            DALSAFEN.WPF.Styles.MessageBox.Show(message, hyperlink, @"Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public static bool ShowQuestion(string message, bool defaultYes = true)
        {
            // The same mapping is used by the two YesNo helpers below. The method returns true
            // only when the user picks Yes, so closing the box counts as No.
            var buttonDefault = defaultYes ? MessageBoxResult.Yes : MessageBoxResult.No;
            return DALSAFEN.WPF.Styles.MessageBox.Show(message, @"Question", MessageBoxButton.YesNo, MessageBoxImage.Question, buttonDefault) == MessageBoxResult.Yes;
        }

        public static bool ShowWarningYesNo(string message, bool defaultYes = true)
        {
            var buttonDefault = defaultYes ? MessageBoxResult.Yes : MessageBoxResult.No;
            return DALSAFEN.WPF.Styles.MessageBox.Show(message, @"Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning, buttonDefault) == MessageBoxResult.Yes;
        }

        public static bool ShowErrorYesNo(string message, bool defaultYes = true)
        {
            var buttonDefault = defaultYes ? MessageBoxResult.Yes : MessageBoxResult.No;            
            return DALSAFEN.WPF.Styles.MessageBox.Show(message, @"Error", MessageBoxButton.YesNo, MessageBoxImage.Error, buttonDefault) == MessageBoxResult.Yes;
        }

        public static bool GetIsInDesignMode()
        {
            // Always reports false, so callers never take a design-time branch.
            return false;
        }

        #endregion

        #region Email Helpers

        public static bool SendAnEMail(string emailAddress, string emailSubject, string emailText)
        {
            // The short overloads forward to the full method with null for the sender and/or the
            // attachment, and null attachmentPath skips the attachment step.
            return SendAnEMail(null, emailAddress, emailSubject, emailText, null, null);
        }

        public static bool SendAnEMail(string senderAddress, string emailAddress, string emailSubject, string emailText)
        {
            return SendAnEMail(senderAddress, emailAddress, emailSubject, emailText, null, null);
        }

        public static bool SendAnEMail(string emailAddress, string emailSubject, string emailText, string attachmentPath, string attachmentDisplayName)
        {
            return SendAnEMail(null, emailAddress, emailSubject, emailText, attachmentPath, attachmentDisplayName);
        }

        public static bool SendAnEMail(string senderAddress, string emailAddress, string emailSubject, string emailText, string attachmentPath, string attachmentDisplayName)
        {
            Microsoft.Office.Interop.Outlook._Application oApp = null;
            Microsoft.Office.Interop.Outlook._MailItem oMsg = null;
            try
            {
                // Creates the COM object from a fixed CLSID and casts it to the Outlook
                // Application interface. Failure surfaces as COMException and makes the method
                // return false.
                oApp = (Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid(@"0006F03A-0000-0000-C000-000000000046")));
                // A per-user template named after the Windows user name in the roaming Templates
                // folder is used when present, so its formatting or signature carries into the
                // message.
                var templatePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\Microsoft\Templates\" + System.Environment.UserName + @".oft";
                if (File.Exists(templatePath))
                {
                    oMsg = (Microsoft.Office.Interop.Outlook._MailItem)oApp.CreateItemFromTemplate(templatePath, Type.Missing);                    
                }
                else
                {
                    oMsg = (Microsoft.Office.Interop.Outlook._MailItem)oApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);
                }

                // Subject, Body and To overwrite any values the template supplied.
                oMsg.SentOnBehalfOfName = senderAddress;
                oMsg.Subject = emailSubject;
                oMsg.Body = emailText;
                oMsg.To = emailAddress;

                if (attachmentPath != null)
                {                
                    // Places the attachment after the body text. For a body "Hello" of length 5,
                    // the position is 6. A null body gives position 1.
                    var bodyLen = (oMsg.Body?.Length ?? 0) + 1;
                    const int pos = 1;
                    // In the Outlook Attachments.Add signature, the constant 1 goes in as the
                    // attachment type argument and bodyLen as the position.
                    oMsg.Attachments.Add(attachmentPath, pos, bodyLen, attachmentDisplayName);
                }
                oMsg.Send();              
            }
            catch (COMException)
            {
                // Only COM failures are turned into false. Other exceptions, such as a bad cast,
                // propagate, but the finally block still releases both COM objects.
                return false;
            }
            finally
            {
                if (oMsg != null)
                    Marshal.ReleaseComObject(oMsg);

                if (oApp != null)
                    Marshal.ReleaseComObject(oApp);
            }
            return true;
        }

        #endregion      

        #region Licensing

        public static bool VerifyUser()
        {
            var verified = false;

            // Licence files are looked up next to the entry executable, one per adapter address,
            // for example "<exe folder>\0A1B2C3D4E5F.xml".
            var path = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly()?.Location);
            foreach (string host in GetHostIDs())
            {
                var filePath = Path.Combine(path ?? string.Empty, host + @".xml");
                if (File.Exists(filePath))
                {
                    var doc = XDocument.Load(filePath);
                    var element = doc.Root;
                    // The file name alone is not enough; the MacHost element inside must equal the
                    // same adapter address.
                    if (element != null && host == element.GetChildElementValue(@"MacHost"))
                    {
                        // The eight fields are concatenated in a fixed order. The hash check only
                        // matches if the licence was produced from the same order and the same
                        // key.
                        var str = element.GetChildElementValue(@"MacHost") +
                            element.GetChildElementValue(@"Machine") +
                            element.GetChildElementValue(@"HardDrive") +
                            element.GetChildElementValue(@"IPAddress") +
                            element.GetChildElementValue(@"Organization") +
                            element.GetChildElementValue(@"LicenceType") +
                            element.GetChildElementValue(@"ExpireDate") +
                            element.GetChildElementValue(@"Systems");
                        var strHash = Security.Encrypt(str, @"12345678");
                        // Three conditions must all hold: the stored hash matches, the current
                        // machine name equals Machine, and the first WMI disk serial equals
                        // HardDrive.
                        if (element.GetChildElementValue(@"Hash") == strHash &&
                            GetMachineName() == element.GetChildElementValue(@"Machine") &&
                            GetDriveSerialNumber() == element.GetChildElementValue(@"HardDrive"))
                        {
                            var licenceType = element.GetChildElementValue<LicenceType>(@"LicenceType");
                            var date = element.GetChildElementValue<DateTime>(@"ExpireDate");
                            // ExpireDate is extended by 5 years for Customer licences and by 1
                            // year for any other type, and that later date goes to VerifyDate.
                            // VerifyDate may show its own error or warning before this loop
                            // continues.
                            verified = VerifyDate(date.AddYears(licenceType == LicenceType.Customer ? 5 : 1));
                            if (verified)
                            {
                                // Stops at the first adapter whose file passes; otherwise later
                                // adapters' files are tried.
                                break;
                            }
                        }
                    }
                }
            }
            if (!verified)
            {
                // Reached after every adapter has been tried without success, including when no
                // licence file exists. The user may then be sent to the request page.
                var licence = ShowErrorYesNo(@"Software license information is invalid or expired." + Environment.NewLine + @"Do you want to request a license?");
                if (licence)
                {
                    SpawnRequestLicence();
                }
            }
            return verified;
        }

        public static LicenceType GetUserLicenceType()
        {
            var path = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly()?.Location);
            foreach (string host in GetHostIDs())
            {
                var filePath = Path.Combine(path ?? string.Empty, host + @".xml");
                if (File.Exists(filePath))
                {
                    var el = XDocument.Load(filePath).Root;
                    // Unlike VerifyUser, no hash, machine or date check is made here; the first
                    // file whose MacHost matches decides the type.
                    if (host == el?.GetChildElementValue(@"MacHost"))
                    {
                        var licenceType = el.GetChildElementValue<LicenceType>(@"LicenceType");
                        return licenceType;
                    }
                }
            }
            return LicenceType.None;
        }

        public static string GetUserSystems()
        {
            var path = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly()?.Location);
            foreach (string host in GetHostIDs())
            {
                var filePath = Path.Combine(path ?? string.Empty, host + @".xml");
                if (File.Exists(filePath))
                {
                    var el = XDocument.Load(filePath).Root;
                    if (host == el?.GetChildElementValue(@"MacHost"))
                    {
                        var licenceType = el.GetChildElementValue<LicenceType>(@"LicenceType");
                        // Systems is reported only for Customer licences. Other types, and the
                        // case where no file matches, return null.
                        if (licenceType == LicenceType.Customer)
                        {
                            return el.GetChildElementValue(@"Systems");
                        }
                    }
                }
            }
            return null;
        }

        public static void SpawnRequestLicence()
        {
            try
            {
                // UseShellExecute lets the shell open the address with its default handler. The
                // using block only disposes the returned Process, which may be null.
                using (Process.Start(new ProcessStartInfo(@"http://requestforlicense/") { UseShellExecute = true }))
                {
                    // Do nothing                            
                }
            }
            catch (SystemException)
            {
                ShowError(@"Could not open the browser" + Environment.NewLine);
            }
        }

        public static string GetAssemblyVersion()
        {
            var version = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version ??
                            System.Reflection.Assembly.GetCallingAssembly().GetName().Version;
            return $@"{version?.Major}.{version?.Minor}.{version?.Build}";
        }

        #endregion

        #region Private Methods

        private static bool VerifyDate(DateTime expire)
        {
            var loginDateTime = DateTime.Now;
            var internetDateTime = GetInternetDateTime();
            // The later of the two clocks is checked against the timestamp file. Since
            // GetInternetDateTime returns DateTime.MinValue when offline, the local clock is used
            // in that case.
            var isDateValid = CheckExecutionDate(loginDateTime > internetDateTime ? loginDateTime : internetDateTime);
            // Either clock being past the expiry date, or the timestamp file rejecting the time,
            // fails the licence and shows an error.
            if (loginDateTime > expire || internetDateTime > expire || !isDateValid)
            {
                ShowError(@"License expired or not authorized" + Environment.NewLine);
                return false;
            }
            var expireWarning = expire.AddMonths(-1);
            // The warning window is one month. With an expiry at the end of a month, any time from
            // the end of the previous month onward warns, but the method still returns true.
            if (loginDateTime > expireWarning || internetDateTime > expireWarning)
            {
                ShowWarning(@"License expires " + expire.ToLongDateString() + @", renew your license");
            }
            return true;
        }

        private static bool CheckExecutionDate(DateTime dateTime)
        {
            try
            {
                var appDataPath = GetLocalAppDataPath();
                var filePath = Path.Combine(appDataPath, @"TimeStamp.bin");
                // The file is created on first run with fixed content; only its last-write time
                // carries meaning. The Hidden attribute keeps it out of default folder views.
                if (!File.Exists(filePath))
                {
                    if (!Directory.Exists(appDataPath))
                    {
                        Directory.CreateDirectory(appDataPath);
                    }
                    File.WriteAllBytes(filePath, new Byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09 });
                    File.SetAttributes(filePath, File.GetAttributes(filePath) | FileAttributes.Hidden);
                }

                // Detects a clock set backwards. If the file was stamped at 12:00 and dateTime is
                // 11:45, then 12:00 > 11:55 and the check fails. A time of 11:55 or later passes,
                // allowing 10 minutes of drift.
                if (File.GetLastWriteTime(filePath) > dateTime.AddMinutes(10.0))
                {
                    return false;
                }

                // Records the checked time, so each successful call raises the floor for the next
                // one. Any I/O or permission error ends in false.
                File.SetLastWriteTime(filePath, dateTime);
                return true;
            }
            catch (SystemException)
            {
                // ignored
            }
            return false;
        }

        private static string GetLocalAppDataPath()
        {
            // Builds the same folder as GetEventLogFilePath, so the timestamp file sits beside
            // whatever uses that path.
            var localAppDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            var entryAssemblyName = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ??
                                   System.Reflection.Assembly.GetCallingAssembly().GetName().Name;
            return Path.Combine(localAppDataPath, entryAssemblyName);
        }

        private static bool CheckInternetAccess()
        {
            try
            {
                using (var ping = new Ping())
                {
                    // Waits 500 ms for a reply. Statuses other than Success, such as TimedOut,
                    // return false. Only PingException is caught here, and GetInternetDateTime
                    // catches other SystemExceptions.
                    var reply = ping.Send(@"time.nist.gov", 500);
                    return reply?.Status == IPStatus.Success;
                }
            }
            catch (PingException)
            {
                return false;
            }
        }

        #endregion        
    }
}
