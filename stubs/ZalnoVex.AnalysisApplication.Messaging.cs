// Stand-in for the maker's ZalnoVex.AnalysisApplication.Messaging namespace (user messages of the application): only the members this library calls.
using System;
using System.Collections.ObjectModel;

namespace ZalnoVex.AnalysisApplication.Messaging
{
    public enum MessageType
    {
        Information,
        Warn,
        Error
    }

    /// <summary>
    /// A message for the user: its text (a format taking MessageParameter when one is given), its
    /// type and time, and the text written to the log.
    /// </summary>
    public class UserMessage
    {
        public UserMessage(string messageText, MessageType type)
            : this(messageText, string.Empty, type, string.Empty, string.Empty)
        {
        }

        public UserMessage(string messageText, string messageParameter, MessageType type, string examination, string moduleName)
        {
            MessageText = messageText;
            MessageParameter = messageParameter;
            Type = type;
            Examination = examination;
            ModuleName = moduleName;
            Time = DateTime.Now;
        }

        public string MessageText { get; private set; }

        public string MessageParameter { get; private set; }

        public string Examination { get; private set; }

        public string ModuleName { get; private set; }

        public MessageType Type { get; set; }

        public DateTime Time { get; set; }

        public string LoggedMessageText { get; set; }
    }

    /// <summary>
    /// The application's message list: every added message is kept, in order.
    /// </summary>
    public static class MessageManager
    {
        public static ObservableCollection<UserMessage> Messages { get; } = new ObservableCollection<UserMessage>();

        public static void AddMessage(UserMessage message)
        {
            Messages.Add(message);
        }
    }
}
