using Xunit;

public class StartTests
{
    [Fact]
    public void StartListsThePicturesInTheGallery()
    {
        string output = HostRun.Run(HostRun.NewFolder(), "show");
        Assert.Contains("MainPanel(Clone)", output);
        Assert.Contains("Name: 1004010002Tree", output);
        Assert.Contains("Name: 1007010003Elsa", output);
    }
}
