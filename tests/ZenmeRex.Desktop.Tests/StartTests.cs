/*
 * Asserts that the fixture's start left no service the program resolves without a registration, as
 * its Unregistered list records.
 */
using Xunit;

namespace ZenmeRex.Desktop.Tests
{
    [Collection("desktop")]
    public class StartTests
    {
        private readonly DesktopFixture _desktop;

        public StartTests(DesktopFixture desktop) => _desktop = desktop;

        [Fact]
        public void Every_service_the_program_resolves_is_registered_by_the_start()
        {
            Assert.Empty(_desktop.Unregistered);
        }
    }
}
