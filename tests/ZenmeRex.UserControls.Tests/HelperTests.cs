/*
 * Checks user-control helpers: version names built from a title and a counter, moving a list item
 * to a new place, and registering an interface's default implementation by naming convention in a
 * service locator.
 */
using System;
using System.Collections.Generic;
using Catel.IoC;
using Xunit;
using ZenmeRex.UserControls.Helpers;

namespace HelperProbe
{
    public interface IWidget
    {
    }

    /// <summary>
    /// Has no implementation in the Default namespace, so registering it fails.
    /// </summary>
    public interface IGadget
    {
    }
}

namespace HelperProbe.Default
{
    /// <summary>
    /// Found for IWidget by the convention the error message shows: the interface's namespace plus
    /// ".Default", and the name without the leading I.
    /// </summary>
    public class Widget : IWidget
    {
    }
}

public class HelperTests
{
    [Fact]
    public void VersionNamesCountUpFromTheStartAndReset()
    {
        // Until a title is set the version string is empty; with 2 and 1 the first name is
        // "_V1.2", each call adds one, and ResetVersion starts again at 1.2.
        var manager = new VersionControlManager(2, 1);
        Assert.Equal(string.Empty, manager.GetNewVersionString());

        manager.SetTitleName("Scan");
        Assert.Equal("Scan_V1.2", manager.GetNewVersionString());
        Assert.Equal("Scan_V1.3", manager.GetNewVersionString());
        Assert.False(manager.NeedVersion("Other"));
        Assert.True(manager.NeedVersion("Scan"));

        manager.ResetVersion();
        Assert.Equal("Scan_V1.2", manager.GetNewVersionString());
    }

    /// <summary>
    /// The item is removed first and then inserted at the target: ABCD without A is BCD, and A at
    /// index 2 gives BCAD; ABC with D put at index 1 gives ADBC.
    /// </summary>
    [Theory]
    [InlineData(0, 2, "BCAD")]
    [InlineData(3, 1, "ADBC")]
    public void MoveTakesAnItemOntoTheTargetPlace(int source, int target, string result)
    {
        var list = new List<char>("ABCD");

        list.Move(source, target);

        Assert.Equal(result, new string(list.ToArray()));
    }

    [Fact]
    public void DefaultImplementationIsFoundByNameOrNamedInTheError()
    {
        IServiceLocator serviceLocator = new ServiceLocator();

        serviceLocator.RegisterDefaultFor<HelperProbe.IWidget>();
        Assert.IsType<HelperProbe.Default.Widget>(serviceLocator.ResolveType<HelperProbe.IWidget>());

        var error = Assert.Throws<Exception>(() => serviceLocator.RegisterDefaultFor<HelperProbe.IGadget>());
        Assert.Equal("HelperProbe.Default.Gadget", error.Message);

        // Removing a type that is no longer registered does not throw.
        serviceLocator.RemoveTypeSafe<HelperProbe.IWidget>();
        serviceLocator.RemoveTypeSafe<HelperProbe.IWidget>();
        Assert.False(serviceLocator.IsTypeRegistered<HelperProbe.IWidget>());
    }
}
