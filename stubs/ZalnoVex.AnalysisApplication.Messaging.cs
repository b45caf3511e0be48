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
    /// A message for the user: its text, its type and time, and the text written to the log. The
    /// parameter, examination and module only go to the host's message display.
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
            Type = type;
            Time = DateTime.Now;
        }

        public string MessageText { get; private set; }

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
