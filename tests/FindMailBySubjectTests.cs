/*
 * Checks the find-by-subject activity end to end. Each test builds a fresh OpalisHost around the
 * activity with fixed settings, and the constructor runs Design at once. Named inputs then go to
 * Run, and the published IDs come back as mailbox-relative paths to the stub's .eml files. The
 * tests cover the declared inputs, case-insensitive subject matching, folder lookup with its Inbox
 * fallback, and an unaccepted Exchange version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExchangeMail;
using Opalis.QuickIntegrationKit;
using Xunit;

public class FindMailBySubjectTests
{
    static OpalisHost Host(string version)
    {
        // The path climbs four levels from the test output folder to stubs/mailboxes, which the
        // Exchange stub reads. The variable is process-wide, so every host in the run sees it.
        Environment.SetEnvironmentVariable("EXCHANGE_MAILBOXES", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/mailboxes"));
        var settings = new MailSettings { UserName = "jsmith", Domain = "example.com", ExchangeVersion = version };
        return new OpalisHost(new FindMailBySubject { Settings = settings });
    }

    static string[] Find(string subject, string folderName = null, string version = "Exchange2010")
    {
        var inputs = new Dictionary<string, string> { { "Email Subject", subject } };
        if (folderName != null)
            inputs["Folder Name"] = folderName;
        // Run returns the published objects, and the cast throws if any of them is not an ID.
        return Host(version).Run(inputs).Cast<FindMailBySubject.ID>().Select(id => id.EmailID).ToArray();
    }

    [Fact]
    public void DesignDeclaresInputsAndOutput()
    {
        var host = Host("Exchange2010");
        Assert.Equal(new Dictionary<string, bool> { { "Email Subject", true }, { "Folder Name", false } }, host.DeclaredInputs);
        Assert.Equal(new[] { "Email ID" }, host.DeclaredOutputs);
    }

    [Fact]
    public void WithoutFolderNameFindsInboxItemsWhoseSubjectHoldsTheTextInAnyCase()
    {
        Assert.Equal(new[] { "Inbox/1.eml", "Inbox/2.eml" }, Find("rEpOrT"));
    }

    [Fact]
    public void FolderNameSearchesThatFolderDeepBelowTheInboxAndAnUnmatchedNameTheInbox()
    {
        Assert.Equal(new[] { "Inbox/Projects/Archive/4.eml" }, Find("report", "Archive"));
        Assert.Equal(new[] { "Inbox/1.eml", "Inbox/2.eml" }, Find("report", "Nowhere"));
    }

    [Fact]
    public void ExchangeVersionOutsideTheOptionsIsRefused()
    {
        Assert.Throws<ArgumentException>(() => Find("report", version: "Exchange2013"));
    }
}
