/*
 * Checks that MessageHelper and MovingImageSetManager post their warnings to the shared
 * MessageUtils.Instance sink only as often as intended. Each test tags its messages with its own
 * module name, and Shown() filters on that name, so messages left in the singleton by other tests
 * do not count. Expected texts are read from the same resource set the code under test uses.
 */
using System;
using System.Linq;
using System.Resources;
using Xunit;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Xva.UI;

namespace ZalnoVex.Xva.UI.Tests
{
    /// <summary>
    /// Tests in this collection do not run in parallel with other collections, because they all
    /// read and write the one static message sink.
    /// </summary>
    [CollectionDefinition("t-small message sink", DisableParallelization = true)]
    public class MessageSinkCollection
    {
    }

    [Collection("t-small message sink")]
    public class MessageHelperTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a fresh GUID and sees only
        /// the messages it posted itself.
        /// </summary>
        private readonly string m_Module = Guid.NewGuid().ToString();

        private string[] Shown()
        {
            // Returns the message keys in the order they were posted, so the assertions check both
            // the count and the order.
            return MessageUtils.Instance.Messages.Where(m => m.ModuleName == m_Module).Select(m => m.MessageKey).ToArray();
        }

        private static string Text(string key)
        {
            // GetString looks up the key for the current UI culture, so the expected text matches
            // whatever language the manager posts in.
            return new ResourceManager("ZalnoVex.Language.Properties.Resources", typeof(MovingImageSetManager).Assembly).GetString(key);
        }

        [Fact]
        public void MessageHelperShowsAKeyOncePerItemUntilCleared()
        {
            var helper = new MessageHelper();
            var id = Guid.NewGuid();

            // The second identical call for the same item is suppressed. ClearAllMessages resets
            // that memory, so the third call posts again, which gives two entries in all.
            helper.ShowMessage(id, "WarningA", "Location", "Exam", m_Module);
            helper.ShowMessage(id, "WarningA", "Location", "Exam", m_Module);
            helper.ClearAllMessages();
            helper.ShowMessage(id, "WarningA", "Location", "Exam", m_Module);

            Assert.Equal(new[] { "WarningA", "WarningA" }, Shown());
            var message = MessageUtils.Instance.Messages.Last(m => m.ModuleName == m_Module);
            Assert.Equal("Location", message.Location);
            Assert.Equal("Exam", message.Examination);
        }

        [Fact]
        public void MessageHelperKeepsKeysApartPerItemAndAlwaysShowsEmptyId()
        {
            var helper = new MessageHelper();
            var first = Guid.NewGuid();

            helper.ShowMessage(first, "WarningA", "L", "E", m_Module);
            helper.ShowMessage(first, "WarningB", "L", "E", m_Module);
            helper.ShowMessage(first, "WarningB", "L", "E", m_Module);
            // A different item id shows WarningA again, and Guid.Empty is never deduplicated, so
            // WarningC appears twice. The result is A, B, A, C, C.
            helper.ShowMessage(Guid.NewGuid(), "WarningA", "L", "E", m_Module);
            helper.ShowMessage(Guid.Empty, "WarningC", "L", "E", m_Module);
            helper.ShowMessage(Guid.Empty, "WarningC", "L", "E", m_Module);

            Assert.Equal(new[] { "WarningA", "WarningB", "WarningA", "WarningC", "WarningC" }, Shown());
        }

        [Fact]
        public void MovingImageSetManagerWarnsOncePerKindPerBatchAndAgainInTheNextBatch()
        {
            var manager = new MovingImageSetManager("Exam", m_Module);
            string redetected = Text("WARNING_REMARKED_AND_REDETECTED");
            string lost = Text("WARNING_CONTOUR_LOST");

            // Four starts open one batch. The two Finish(true) calls post the redetected warning
            // once, and the two Finish(false) calls post the lost warning once. Once all four have
            // finished, a new Start begins a fresh batch, so the redetected warning is posted
            // again.
            manager.Start();
            manager.Start();
            manager.Start();
            manager.Start();
            manager.Finish(true);
            manager.Finish(true);
            manager.Finish(false);
            manager.Finish(false);
            manager.Start();
            manager.Finish(true);

            Assert.Equal(new[] { redetected, lost, redetected }, Shown());
            // The manager posts under the fixed location "MoveImageSet".
            Assert.Equal("MoveImageSet", MessageUtils.Instance.Messages.Last(m => m.ModuleName == m_Module).Location);
        }

        [Fact]
        public void MovingImageSetManagerClampsExtraFinishToZero()
        {
            var manager = new MovingImageSetManager("Exam", m_Module);

            // A Finish with no open set still posts the lost warning, and the count stays at zero
            // rather than going below it. The next two starts and two finishes therefore form a
            // normal batch and post the redetected warning once.
            manager.Finish(false);
            manager.Start();
            manager.Start();
            manager.Finish(true);
            manager.Finish(true);

            Assert.Equal(new[] { Text("WARNING_CONTOUR_LOST"), Text("WARNING_REMARKED_AND_REDETECTED") }, Shown());
        }
    }
}
