// Stand-in for the Microsoft Word COM interop assembly (Microsoft.Office.Interop.Word): the
// application opens a document file, finds the table-of-contents fields in a .docx body, and
// saves the document back to its file; Quit ends it. Updating a table of contents leaves its text
// as it is (there is no layout engine here to give page numbers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Word
{
    public interface Application
    {
        bool Visible { get; set; }
        Documents Documents { get; }
        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public class ApplicationClass : Application
    {
        public ApplicationClass()
        {
            Documents = new Documents(this);
        }

        public bool Visible { get; set; }

        public Documents Documents { get; }

        public bool HasQuit { get; private set; }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            Documents.Items.Clear();
            HasQuit = true;
        }
    }

    public class Documents
    {
        private readonly ApplicationClass _application;

        internal Documents(ApplicationClass application)
        {
            _application = application;
        }

        internal List<Document> Items { get; } = new List<Document>();

        /// <summary>
        /// Only FileName is used; Word also honours ReadOnly, passwords and the other options.
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly,
            ref object AddToRecentFiles, ref object PasswordDocument, ref object PasswordTemplate, ref object Revert,
            ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Format, ref object Encoding,
            ref object Visible, ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog,
            ref object XMLTransform)
        {
            if (_application.HasQuit)
            {
                throw new InvalidOperationException("Word has quit");
            }
            var document = new Document(Path.GetFullPath((string)FileName));
            Items.Add(document);
            return document;
        }
    }

    public class Document
    {
        private static readonly Regex TocField = new Regex(@"<w:instrText[^>]*>\s*TOC\b");

        private readonly byte[] _content;

        internal Document(string fullName)
        {
            FullName = fullName;
            _content = File.ReadAllBytes(fullName);
            TablesOfContents = new TablesOfContents(CountTocFields(_content));
        }

        public string FullName { get; }

        public TablesOfContents TablesOfContents { get; }

        public void Save()
        {
            // Writes back the bytes read at open; Word saves the document as it now stands.
            File.WriteAllBytes(FullName, _content);
        }

        private static int CountTocFields(byte[] content)
        {
            try
            {
                using (var archive = new ZipArchive(new MemoryStream(content), ZipArchiveMode.Read))
                {
                    var body = archive.GetEntry("word/document.xml");
                    if (body == null)
                    {
                        return 0;
                    }
                    using (var reader = new StreamReader(body.Open()))
                    {
                        return TocField.Matches(reader.ReadToEnd()).Count;
                    }
                }
            }
            catch (InvalidDataException)
            {
                // not a .docx package: no fields this stand-in can read
                return 0;
            }
        }
    }

    public class TablesOfContents : IEnumerable
    {
        private readonly List<TableOfContents> _items = new List<TableOfContents>();

        internal TablesOfContents(int count)
        {
            for (int i = 0; i < count; i++)
            {
                _items.Add(new TableOfContents());
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    public class TableOfContents
    {
        /// <summary>
        /// Empty here; Word's Update rebuilds the entries and page numbers.
        /// </summary>
        public void Update()
        {
        }

        public void UpdatePageNumbers()
        {
        }
    }
}
