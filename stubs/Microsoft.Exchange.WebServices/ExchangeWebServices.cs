// Replacement for the called members of the Exchange Web Services Managed API. It searches mailboxes
// kept as folders of .eml files under the folder that EXCHANGE_MAILBOXES names, one per address.
// Credentials are kept and not checked: sign-in is not rebuilt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using MimeKit;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum ExchangeVersion { Exchange2007_SP1, Exchange2010, Exchange2010_SP1 }
    public enum WellKnownFolderName { MsgFolderRoot, Inbox }
    public enum FolderTraversal { Shallow, Deep }
    public enum BasePropertySet { IdOnly }

    public static class FolderSchema { public const string DisplayName = "DisplayName"; }
    public static class ItemSchema { public const string Subject = "Subject"; }

    public class PropertySet : List<string> { public PropertySet(BasePropertySet basePropertySet) { } }

    public class FolderView
    {
        public FolderView(int pageSize) { }
        public PropertySet PropertySet { get; set; }
        public FolderTraversal Traversal { get; set; }
    }

    /// <summary>
    /// The page size is dropped here, so FindItems returns every match at once, while the real
    /// ItemView caps each page at that size.
    /// </summary>
    public class ItemView { public ItemView(int pageSize) { } public int Offset { get; set; } }

    public class SearchFilter
    {
        /// <summary>
        /// Both filters below ignore their property argument and test whatever text the search
        /// passes them, while real filters compare the named property.
        /// </summary>
        internal Func<string, bool> Matches;

        public class IsEqualTo : SearchFilter
        {
            public IsEqualTo(string property, string value) { Matches = text => string.Equals(text, value, StringComparison.OrdinalIgnoreCase); }
        }

        public class ContainsSubstring : SearchFilter
        {
            public ContainsSubstring(string property, string value) { Matches = text => text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0; }
        }
    }

    public class FolderId
    {
        internal readonly string Path;
        internal FolderId(string path) { Path = path; }
        public FolderId(WellKnownFolderName name) : this(name == WellKnownFolderName.Inbox ? "Inbox" : "") { }
    }

    public class Folder { public FolderId Id { get; internal set; } }
    public class Item { public string Id { get; internal set; } }

    public class FindFoldersResults : List<Folder> { }
    /// <summary>
    /// Neither is ever set, so MoreAvailable is always false and NextPageOffset null, unlike real
    /// paged results.
    /// </summary>
    public class FindItemsResults<T> : List<T> { public bool MoreAvailable { get; } public int? NextPageOffset { get; } }

    public class ExchangeService
    {
        private string mailbox;
        public ExchangeService(ExchangeVersion version) { }
        public ICredentials Credentials { get; set; }

        public void AutodiscoverUrl(string emailAddress)
        {
            mailbox = Path.Combine(Environment.GetEnvironmentVariable("EXCHANGE_MAILBOXES") ?? "", emailAddress);
            if (!Directory.Exists(mailbox))
                throw new InvalidOperationException("No mailbox was found for " + emailAddress);
        }

        public FindFoldersResults FindFolders(WellKnownFolderName parent, SearchFilter filter, FolderView view)
        {
            var option = view.Traversal == FolderTraversal.Deep ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            var results = new FindFoldersResults();
            results.AddRange(Directory.GetDirectories(Path.Combine(mailbox, new FolderId(parent).Path), "*", option).OrderBy(d => d, StringComparer.Ordinal)
                .Where(d => filter.Matches(Path.GetFileName(d))).Select(d => new Folder { Id = new FolderId(Relative(d)) }));
            return results;
        }

        public FindItemsResults<Item> FindItems(FolderId folder, SearchFilter filter, ItemView view)
        {
            var results = new FindItemsResults<Item>();
            results.AddRange(Directory.GetFiles(Path.Combine(mailbox, folder.Path), "*.eml").OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => filter.Matches(MimeMessage.Load(f).Subject ?? "")).Select(f => new Item { Id = Relative(f) }));
            return results;
        }

        private string Relative(string path) { return path.Substring(mailbox.Length + 1).Replace('\\', '/'); }
    }
}
