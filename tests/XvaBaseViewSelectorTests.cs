/*
 * Checks that XvaBaseViewSelector passes its factory to the base selector unchanged, with no key
 * and rank 99.
 */
using Xunit;
using ZalnoVex.AnalysisApplication.BaseAnalysisModules;
using ZalnoVex.Xva.UI;

namespace ZalnoVex.Xva.UI.Tests
{
    public class XvaBaseViewSelectorTests
    {
        /// <summary>
        /// An empty stub is enough, since the selector only stores the factory and the test
        /// compares it by reference.
        /// </summary>
        private class ViewsFactory : IAnalysisModuleViewsFactory
        {
        }

        [Fact]
        public void SelectorRegistersItsFactoryAtRank99WithoutKey()
        {
            var factory = new ViewsFactory();

            BaseAnalysisViewSelector selector = new XvaBaseViewSelector(factory);

            Assert.Same(factory, selector.Factory);
            Assert.Null(selector.Key);
            Assert.Equal(99, selector.Rank);
        }
    }
}
