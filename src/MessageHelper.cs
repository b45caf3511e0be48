/*
 * Shows analysis-module error messages through AnalysisModuleExceptionHandler and suppresses
 * repeats. Each Guid keeps a list of the message keys already shown for it, and a key is passed on
 * only the first time it appears for that id.
 */
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Language.Properties;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.Xva.Data;
using System;
using System.Collections.Generic;

namespace ZalnoVex.Xva.UI
{
    public class MessageHelper
    {
        public MessageHelper()
        {
            ShownMessages = new Dictionary<Guid, List<String>>();
        }

        public Dictionary<Guid, List<String>> ShownMessages { get; private set; }

        public void ShowMessage(Guid id, String messageKey, String location, String analysis, String moduleName)
        {
            if (ShouldShowMessage(id, messageKey))
            {
                AnalysisModuleExceptionHandler<XvaDefineEdit>.HandleException(new AnalysisModuleException(messageKey), location, MessageUtils.Instance, analysis, moduleName);
            }
        }

        public void ClearAllMessages()
        {
            foreach (KeyValuePair<Guid, List<string>> keyValuePair in ShownMessages)
            {
                // The lists are emptied but their ids stay in the dictionary. After this, the same
                // key for the same id is shown once more and recorded again.
                keyValuePair.Value.Clear();
            }
        }

        private bool ShouldShowMessage(Guid id, string messagekey)
        {
            // Guid.Empty bypasses tracking, so messages with that id are shown every time.
            if (id == Guid.Empty)
            {
                return true;
            }

            if (!ShownMessages.ContainsKey(id))
            {
                ShownMessages.Add(id, new List<string> { messagekey });
                return true;
            }

            var list = ShownMessages[id];
            if (!list.Contains(messagekey))
            {
                list.Add(messagekey);
                return true;
            }

            // A key already recorded for this id ends here, and the message is skipped.
            return false;
        }
    }
}
