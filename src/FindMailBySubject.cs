/*
 * Finds Exchange mail items whose subject contains a given text and publishes each match's item
 * id. Design declares the subject input, an optional folder name and the id output. Execute reads
 * credentials and Exchange version from the configuration, connects through autodiscover, picks
 * the folder to search, then pages through the matches. getMail turns each page into ID rows, and
 * each page is published before the next is requested.
 */
using System;
using System.Collections.Generic;
using Opalis.QuickIntegrationKit;
using Microsoft.Exchange.WebServices.Data;
using System.Net;

namespace ExchangeMail
{
    [OpalisObject("Find Mail")]
    public class FindMailBySubject : IOpalisObject
    {
        private MailSettings settings;

        [OpalisConfiguration]
        public MailSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }


        /// <summary>
        /// Each published row wraps one item id string, which is exposed as both a filterable value
        /// and an output.
        /// </summary>
        [OpalisData("Email ID")]
        public class ID
        {
            private string emailID = String.Empty;

            internal ID(string emailID)
            {
                this.emailID = emailID;
            }

            [OpalisFilter]
            [OpalisOutput]
            public string EmailID
            {
                get { return emailID; }
            }
        }



        String userName = String.Empty;
        String password = String.Empty;
        String domain = String.Empty;
        String subject = String.Empty;
        String folderName = String.Empty;
        


        public void Design(IOpalisDesigner designer)
        {
            designer.AddInput("Email Subject");
            designer.AddInput("Folder Name").NotRequired();
            designer.AddOutput("Email ID");
           
        }

        public void Execute(IOpalisRequest request, IOpalisResponse response)
        {
            userName = settings.UserName;
            password = settings.Password;
            domain = settings.Domain;
            subject = request.Inputs["Email Subject"].AsString();
            folderName = request.Inputs["Folder Name"].AsString();

            FolderId folder = new FolderId(WellKnownFolderName.Inbox);
            // The ExchangeVersion setting must name an ExchangeVersion enum member; Enum.Parse
            // throws on any other text.
            ExchangeService service = new ExchangeService((ExchangeVersion)Enum.Parse(typeof(ExchangeVersion), settings.ExchangeVersion));
            
            service.Credentials = new NetworkCredential(userName, password, domain);

            // The autodiscover address is built as userName@domain, so the login domain also
            // serves as the mailbox domain.
            string emailAddress = userName + "@" + domain;
            service.AutodiscoverUrl(emailAddress);

            // With no folder name the Inbox is searched. Otherwise every folder under the message
            // root is searched by display name and the first match is used; if none match, the
            // Inbox stays selected.
            if (!folderName.Equals(string.Empty)) {
                // Use FindFolders to locate the folder you want to search.
                SearchFilter searchCriteria = new SearchFilter.IsEqualTo(FolderSchema.DisplayName, folderName);
                FolderView viewFolder = new FolderView(int.MaxValue);
                viewFolder.PropertySet = new PropertySet(BasePropertySet.IdOnly); 
                viewFolder.PropertySet.Add(FolderSchema.DisplayName);
                viewFolder.Traversal = FolderTraversal.Deep;
                 
                FindFoldersResults results =
                     service.FindFolders(
                     WellKnownFolderName.MsgFolderRoot, searchCriteria, viewFolder);
 
                    foreach ( Folder f in results) 
                    {
                        folder = f.Id;
                        break;
                    }
               }
            
            // A page size of Int32.MaxValue asks for as many matches per call as the server allows.
            ItemView view = new ItemView(Int32.MaxValue); 
            SearchFilter subjectFilter = new SearchFilter.ContainsSubstring(ItemSchema.Subject, subject);

            FindItemsResults<Item> findResults;
            do
            {
                findResults = service.FindItems(folder, subjectFilter, view);
                response.PublishRange(getMail(findResults));
                // A null NextPageOffset falls back to 0, and the loop stops once MoreAvailable is
                // false.
                view.Offset = findResults.NextPageOffset ?? 0;
            } while (findResults.MoreAvailable);
        }

        IEnumerable<ID> getMail(FindItemsResults<Item> findResults)
        {
  
            foreach (var item in findResults)
            {
                // The id rows are produced lazily, only as PublishRange walks this sequence.
                yield return new ID(item.Id.ToString());
            }

        }

    }
}
