using System;
using System.Net.Mail;
using System.Net;
using System.IO;
using System.ComponentModel;
using System.Net.Mime;

namespace SysCompare
{
    /// <summary>
    /// The client and message fields hold the latest send; each send's callback releases its own
    /// client and message.
    /// </summary>
    class SMTPHandler
    {
        static SmtpClient client;
        static MailMessage message;

        /// <summary>
        /// Runs when the asynchronous send finishes, whether it succeeds or fails; both objects are
        /// released only here.
        /// </summary>
        private static void SendCompletedCallback(Object sender, AsyncCompletedEventArgs e)
        {
            ((SmtpClient)sender).Dispose();
            ((MailMessage)e.UserState).Dispose();
        }

        internal static void SendEmail(string msgBody, string attachment)
        {
            int port;

            //create the SMTP client object with the sever name
            if (Int32.TryParse(UserOptions.SMTPPort, out port))
            {
                client = new SmtpClient(UserOptions.SMTPHost, port);
            }
            else
            {
                client = new SmtpClient(UserOptions.SMTPHost);
            }
            //set the SMTP credentials
            client.UseDefaultCredentials = false;

            //IF SMTP SERVER REQUIRES AUTH - LET'S PASS THIS
            if (UserOptions.SMTPAuthenticate)
            {
                client.Credentials = new NetworkCredential(UserOptions.SMTPUserName, UserOptions.SMTPPassword);
            }

            //create a new email message
            message = new MailMessage(
               new MailAddress(UserOptions.SMTPFromAddress),
               new MailAddress(UserOptions.SMTPToAddress));

            //create email body
            message.Body = msgBody;

            //create email subject
            message.Subject = UserOptions.SMTPSubject;

            //attach difference file
            if (!string.IsNullOrEmpty(attachment))
            {
                // Renames the file to Differences.xml in the same folder.
                string attachmentFileName = Path.Combine(Path.GetDirectoryName(attachment), "Differences.xml");
                try
                {
                    if (File.Exists(attachmentFileName))
                    {
                        // File.Move fails when the destination already exists, so an earlier copy
                        // is deleted first.
                        File.Delete(attachmentFileName);
                    }
                    File.Move(attachment, attachmentFileName);
                }
                catch (IOException)
                {
                    // The failure is only logged, and the file is attached under its own name.
                    FileHandler.WriteToDebugFile("Unable to move email attachment to file name " + attachmentFileName);
                    attachmentFileName = attachment;
                }

                Attachment attach = new Attachment(attachmentFileName, "application/octet-stream");
                ContentDisposition disposition = attach.ContentDisposition;
                disposition.CreationDate = File.GetCreationTime(attachmentFileName);
                disposition.ModificationDate = File.GetLastWriteTime(attachmentFileName);
                disposition.ReadDate = File.GetLastAccessTime(attachmentFileName);
                message.Attachments.Add(attach);
            }
            
            client.SendCompleted += new SendCompletedEventHandler(SendCompletedCallback);
            // Returns before the mail is sent; completion is reported through
            // SendCompletedCallback.
            client.SendAsync(message, message);
        }
    }
}
