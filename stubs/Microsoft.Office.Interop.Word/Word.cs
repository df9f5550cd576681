// Stand-in for Microsoft.Office.Interop.Word, the interop types of Microsoft Word. Word is a host
// program that is not here, and its interop types are not served for this framework. This holds plain
// interfaces with only the members that the exports to Word use (Common's ReportsViewModel, ProfileViewModel,
// LogGraphViewModel; Shock's ShockMatrixViewModel; the main program's MainWindowViewModel). They are not Word's COM
// interfaces: the callers start Word through its COM class id and cast the object to them, which
// fails here as it does where Word is missing, and the callers' catch shows their error message.
namespace Microsoft.Office.Interop.Word
{
    /// <summary>The Word program.</summary>
    public interface _Application
    {
        /// <summary>Whether the program's window is shown.</summary>
        bool Visible { get; set; }

        /// <summary>The open documents.</summary>
        Documents Documents { get; }
    }

    /// <summary>The Word program, as the object made from its class id is cast.</summary>
    public interface Application : _Application
    {
    }

    /// <summary>The open documents of the program.</summary>
    public interface Documents
    {
        /// <summary>Adds a new empty document with Word's defaults.</summary>
        Document Add();

        /// <summary>Adds a new document; Type.Missing in an argument lets Word use its default.</summary>
        Document Add(ref object template, ref object newTemplate, ref object documentType, ref object visible);
    }

    /// <summary>A document.</summary>
    public interface _Document
    {
        /// <summary>Makes the document the active one.</summary>
        void Activate();

        /// <summary>The whole text of the document.</summary>
        Range Content { get; }
    }

    /// <summary>A document, as Documents.Add returns it.</summary>
    public interface Document : _Document
    {
    }

    /// <summary>A part of a document.</summary>
    public interface Range
    {
        /// <summary>The style, set from a <see cref="WdBuiltinStyle"/>.</summary>
        object Style { get; set; }

        /// <summary>The text.</summary>
        string Text { get; set; }

        /// <summary>The font of the text.</summary>
        Font Font { get; }

        /// <summary>Puts the clipboard's content in place of the range.</summary>
        void Paste();
    }

    /// <summary>A font.</summary>
    public interface Font
    {
        /// <summary>The font family's name.</summary>
        string Name { get; set; }

        /// <summary>The size in points.</summary>
        float Size { get; set; }
    }

    /// <summary>Word's own styles.</summary>
    public enum WdBuiltinStyle
    {
        /// <summary>Plain text.</summary>
        wdStylePlainText
    }
}
