/*
 * Checks how SelectedDataFrameworkModel pages through a list of ids with Current, Next and
 * Previous. It uses a subclass whose RetrieveData(List<string>) only records the window of ids it
 * is asked for. The reads show windows of 30 ids, a short last window, and no read at all when
 * there is nothing further to step to.
 */
using System.Collections.Generic;
using System.Linq;
using Catel.IoC;
using VirtualizationFramework.Default;
using Xunit;
using ZenmeRex.DAL.Factory;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.Utils;

namespace VirtualizationFramework.Tests
{
    public class SelectedDataFrameworkModelTests
    {
        /// <summary>
        /// Registered in the service locator before each model is built; it returns null for every
        /// data access layer requested.
        /// </summary>
        private class NoFactory : IDatabaseAccessFactory
        {
            public T GetDataAccessLayer<T>() where T : class => null;
        }

        /// <summary>Pages are the ids asked for, so each page shows which window was read.</summary>
        private class IdsModel : SelectedDataFrameworkModel
        {
            public IdsModel(List<string> ids) : base(30, 1, ids) { }

            public List<List<string>> Reads { get; } = new List<List<string>>();

            protected override IList<ISelectedDataFrameworkBaseModel> RetrieveData(List<string> ids)
            {
                Reads.Add(ids);
                // Returns one null entry per id, so the result's count matches the window that was
                // read.
                return ids.Select(id => (ISelectedDataFrameworkBaseModel)null).ToList();
            }
        }

        [Fact]
        public void Pages_move_through_the_selection_and_back_by_the_short_last_page()
        {
            ServiceLocator.Default.RegisterInstance<IDatabaseAccessFactory>(new NoFactory());
            var model = new IdsModel(Enumerable.Range(0, 70).Select(i => i.ToString()).ToList());

            foreach (var selection in new[] { DataSelection.Current, DataSelection.Next, DataSelection.Next, DataSelection.Next,
                DataSelection.Previous, DataSelection.Previous, DataSelection.Previous })
            {
                model.RetrieveData(selection);
            }

            // These are five reads for seven calls. The third Next and the third Previous read
            // nothing. Stepping back from the short page 60–69 reads ids 10–39, then the remaining
            // 0–9.
            Assert.Equal(new[] { "0:30", "30:30", "60:10", "10:30", "0:10" }, model.Reads.Select(r => r[0] + ":" + r.Count));
        }

        [Fact]
        public void Previous_right_after_Current_gives_nothing_and_Next_goes_on_after_the_first_page()
        {
            ServiceLocator.Default.RegisterInstance<IDatabaseAccessFactory>(new NoFactory());
            var shortList = new IdsModel(Enumerable.Range(0, 10).Select(i => i.ToString()).ToList());
            shortList.RetrieveData(DataSelection.Current);
            // Ten ids fit in the first page, so a Previous after it returns an empty list.
            Assert.Empty(shortList.RetrieveData(DataSelection.Previous));

            var model = new IdsModel(Enumerable.Range(0, 70).Select(i => i.ToString()).ToList());
            foreach (var selection in new[] { DataSelection.Current, DataSelection.Previous, DataSelection.Next })
            {
                model.RetrieveData(selection);
            }

            // A Previous from the first page reads nothing and leaves the position unchanged, so
            // the Next that follows reads ids 30–59.
            Assert.Equal(new[] { "0:30", "30:30" }, model.Reads.Select(r => r[0] + ":" + r.Count));
        }
    }
}
