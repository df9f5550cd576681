// Stand-in for Microsoft.Office.Interop.Outlook, the interop types of Microsoft Outlook. Outlook is a
// host program that is not here, and its interop types are not served for this framework. This holds
// plain interfaces with only the members that Helper.SendAnEMail uses. They are not Outlook's COM
// interfaces: the caller starts Outlook through its COM class id and casts the object to them, which
// fails here as it does where Outlook is missing.
namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>The kinds of item Outlook makes.</summary>
    public enum OlItemType
    {
        /// <summary>A mail message.</summary>
        olMailItem
    }

    /// <summary>The Outlook program.</summary>
    public interface _Application
    {
        /// <summary>Makes a new item of the given kind.</summary>
        object CreateItem(OlItemType itemType);

        /// <summary>Makes a new item from an Outlook template file (.oft); Type.Missing for the default folder.</summary>
        object CreateItemFromTemplate(string templatePath, object folder);
    }

    /// <summary>The Outlook program, as the object made from its class id is cast.</summary>
    public interface Application : _Application
    {
    }

    /// <summary>A mail message.</summary>
    public interface _MailItem
    {
        /// <summary>The address the message is sent on behalf of.</summary>
        string SentOnBehalfOfName { get; set; }

        /// <summary>The subject line.</summary>
        string Subject { get; set; }

        /// <summary>The message text.</summary>
        string Body { get; set; }

        /// <summary>The recipients.</summary>
        string To { get; set; }

        /// <summary>The attached files.</summary>
        Attachments Attachments { get; }

        /// <summary>Sends the message.</summary>
        void Send();
    }

    /// <summary>The attached files of a message.</summary>
    public interface Attachments
    {
        /// <summary>Attaches a file, at a position in the body, under a display name.</summary>
        void Add(object source, object type, object position, object displayName);
    }
}
