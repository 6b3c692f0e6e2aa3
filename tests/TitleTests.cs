using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void StartShowsTheTitleScreenAfterTheLogo()
    {
        GameHost.Start();
        Engine.Run(0.2f);
        Assert.Contains("Flow.m_TexLogo[0]", GameHost.Sprites());

        Engine.Run(3f);
        var shown = GameHost.Sprites();
        Assert.DoesNotContain("Flow.m_TexLogo[0]", shown);
        foreach (string s in new[] { "flowTitle.m_TexTitle[0]", "flowTitle.m_TexBtn[0]", "flowTitle.m_TexBtn[1]", "flowTitle.m_TexBtn[2]",
                     "flowTitle.m_TexBtn[3]", "flowTitle.m_TexToggleBgmBtn[0]", "flowTitle.m_TexCopyright[0]" })
            Assert.Contains(s, shown);
    }
}
