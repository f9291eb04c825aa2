/*
 * Holds four string settings for reaching an Exchange mailbox, each exposed as an input through
 * the Opalis Quick Integration Kit attributes.
 */
using System;
using Opalis.QuickIntegrationKit;



namespace ExchangeMail
{
    #region
    [OpalisData("Exchange Mailbox Settings")]
    public class MailSettings
    {

        /// <summary>
        /// Every backing field starts as an empty string, so a property reads empty rather than
        /// null until null is assigned.
        /// </summary>
        private string userName = string.Empty;
        [OpalisInput("User Name")]
        public string UserName
        {
            get
            { return userName; }
            set
            { userName = value; }
        }

        private string exchangeVersion = string.Empty;
        /// <summary>
        /// Options lists three version names as choices, but the setter itself accepts any string.
        /// </summary>
        [OpalisInput("Exchange Version", Options = "Exchange2007_SP1,Exchange2010,Exchange2010_SP1")]
        public string ExchangeVersion
        {
            get { return exchangeVersion; }
            set { exchangeVersion = value; }
        }

        private string password = string.Empty;
        /// <summary>
        /// PasswordProtected is set here, and no input name is given.
        /// </summary>
        [OpalisInput(PasswordProtected=true)]
        public string Password
        {
            get
            { return password; }
            set
            { password = value; }
        }

        private string domain = string.Empty;

        /// <summary>
        /// No arguments are given, so the attribute's defaults apply.
        /// </summary>
        [OpalisInput()]
        public string Domain
        {
            get
            { return domain; }
            set
            { domain = value; }
        }

    }
    #endregion
}
