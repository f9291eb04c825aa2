/*
 * Builds the activity with mail settings from the first four arguments, passes the subject and
 * optional folder to OpalisHost.Run as named inputs, and prints each published ID.
 */
using System;
using System.Collections.Generic;
using ExchangeMail;
using Opalis.QuickIntegrationKit;

// Plays the host: <user name> <password> <domain> <exchange version> <email subject> [folder name]
class Program
{
    static void Main(string[] args)
    {
        var activity = new FindMailBySubject();
        activity.Settings = new MailSettings { UserName = args[0], Password = args[1], Domain = args[2], ExchangeVersion = args[3] };
        var inputs = new Dictionary<string, string> { { "Email Subject", args[4] } };
        // Without a sixth argument, Run passes Folder Name as an empty string.
        if (args.Length > 5)
            inputs["Folder Name"] = args[5];
        foreach (FindMailBySubject.ID id in new OpalisHost(activity).Run(inputs))
            Console.WriteLine("Email ID: " + id.EmailID);
    }
}
