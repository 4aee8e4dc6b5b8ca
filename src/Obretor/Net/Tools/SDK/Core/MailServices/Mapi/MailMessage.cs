/*
 * Plain data types for composing and listing mail messages: an address with a display name, an
 * envelope summary, an attachment entry, and a message holding sender, recipient lists, attachment
 * strings, subject and body. None of these types validates, sends or reads anything; callers fill
 * them in and read them back.
 */
namespace Obretor.Net.Tools.SDK.Core.MailServices.Mapi
{
    using System;
    using System.Collections.Generic;

    public class MailAddress
    {
        public string DisplayName
        {
            get { return _DisplayName; }
        }

        public string Address
        {
            get { return _Address; }
        }

        private string _DisplayName = string.Empty;
        private string _Address = string.Empty;

        public MailAddress(string address, string displayName)
        {
            _DisplayName = displayName;
            _Address = address;
        }

        /// <summary>
        /// With no display name given, the address itself is used as the display name.
        /// </summary>
        public MailAddress(string address)
        {
            _DisplayName = address;
            _Address = address;
        }
    }

    /// <summary>
    /// Public fields with no validation; any field not set keeps its type's default.
    /// </summary>
    public class Envelop
    {
        public string id;
        public DateTime date;
        public string from;
        public string subject;
        public bool unread;
        public int atts;

    }

    public class EnvelopAttachment
    {
        public int position = 0;
        public string path;
        public string name;
    }

    public class MailMessage
    {
        private MailAddress _Sender;
        public MailAddress Sender
        {
            get
            {
                return _Sender;
            }
            set
            {
                _Sender = value;
            }
        }

        /// <summary>
        /// The recipient, CC, BCC and attachment lists are created with the message and have no
        /// setters. They are never null, and callers add to them rather than replace them.
        /// </summary>
        private List<MailAddress> _Recipients = new List<MailAddress>();
        public List<MailAddress> Recipients
        {
            get
            {
                return _Recipients;
            }
        }

        private List<MailAddress> _CCRecipients = new List<MailAddress>();
        public List<MailAddress> CCRecipients
        {
            get { return _CCRecipients; }
        }

        private List<MailAddress> _BCCRecipients = new List<MailAddress>();
        public List<MailAddress> BCCRecipients
        {
            get { return _BCCRecipients; }
        }

        /// <summary>
        /// Attachments here are plain strings, unlike the EnvelopAttachment type above.
        /// </summary>
        private List<string> _Attachments = new List<string>();
        public List<string> Attachments
        {
            get { return _Attachments; }
        }

        private string _Subject = string.Empty;
        public string Subject {
            get { return _Subject; }
            set { _Subject = value; }
        }

        private string _Body = string.Empty;
        public string Body
        {
            get { return _Body; }
            set { _Body = value; }
        }

        private bool _BodyIsHtml = false;
        public bool BodyIsHtml
        {
            get { return _BodyIsHtml; }
            set { _BodyIsHtml = value; }
        }

        private string _FullPath = string.Empty;
    }
}
