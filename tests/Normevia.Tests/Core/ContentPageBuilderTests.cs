/*
 * Checks CombineHtml when the first page's body has no style: the second body's 800px height goes
 * to zoomContentPage, and its 600px width goes to a left-floated block.
 */
using IxveTec.Utils;

namespace Normevia.Tests.Core;

public class ContentPageBuilderTests
{
    [Fact]
    public void APairTakesTheSecondPagesSizeWhenTheFirstBodyHasNoStyle()
    {
        var combined = ContentPageBuilder.CombineHtml(
            "<html><head><title>1</title></head><body class=\"page\"><p>левая</p></body></html>",
            "<html><head><title>2</title></head><body style=\"width: 600px; height: 800px;\"><p>правая</p></body></html>");

        Assert.Contains("zoomContentPage(null, '800px');", combined);
        Assert.Contains("position: relative;width: 600px;height: 100%;float: left;", combined);
    }
}
