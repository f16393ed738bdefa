// Stands in for Xamarin.Essentials' Email.ComposeAsync, which throws on this platform, for the
// attachment viewer in this namespace: the mail is printed as one line on the screen and appended to the
// device's record file ($HOME/device-intents.txt), as the platform's intents are, instead of opening a composer.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace BraneLio.Forms.CruscottoMvvm.Bacheca.VisualizzatoreAllegato
{
    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            var line = "mail: to=" + string.Join(",", message.To ?? Enumerable.Empty<string>())
                + " cc=" + string.Join(",", message.Cc ?? Enumerable.Empty<string>())
                + " subject=" + message.Subject
                + " attachments=" + string.Join(",", message.Attachments.Select(a => a.FullPath));
            var screen = new StreamWriter(Console.OpenStandardOutput());
            screen.WriteLine(line);
            screen.Flush();
            File.AppendAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "device-intents.txt"), line + "\n");
            return Task.CompletedTask;
        }
    }
}
