/*
 * Rewrites HTML with HtmlAgilityPack so pages fit a browser window. InjectFitPageScript adds a
 * zoom script to one page, and CombineHtml merges two pages into a side-by-side spread. Both parse
 * their input, create element nodes owned by the target document, append them and serialize the
 * result through a StringWriter. The embedded JavaScript takes pixel sizes as string literals,
 * divides the window's outer size minus 50 by one of them, and appends a body zoom style at run
 * time.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IxveTec.Utils
{
    public class ContentPageBuilder
    {
        #region Яваскрипт: Масштабирование страницы по ширине или высоте
        /// <summary>
        /// zoomContentPage drops any size without 'px'. It uses the height when the window is wider
        /// than tall or no width is usable; otherwise it uses the width. Example: outerHeight 850
        /// gives windowHeight 800, so a height of '1600px' in a landscape window gives zoom 0.5.
        /// With no usable size, zoom stays 1. Errors are only logged to the console.
        /// </summary>
        private static string ZoomContentPageScript =
            @"
            function appendHtml(element, html) {
                        var div = document.createElement('div');
                        div.innerHTML = html;
                        while (div.children.length > 0) {
                            element.appendChild(div.children[0]);
                        }
                    }
            function zoomContentPage(sourceContentWidth, sourceContentHeight){
                try {
                    sourceContentWidth = sourceContentWidth != null && sourceContentWidth.indexOf('px') == -1 ? null : sourceContentWidth;
                    sourceContentHeight = sourceContentHeight != null && sourceContentHeight.indexOf('px') == -1 ? null : sourceContentHeight;
                    var heightValue = sourceContentHeight != null ? sourceContentHeight.replace('px', '') : null;
                    var widthValue = sourceContentWidth != null ? sourceContentWidth.replace('px', ''): null;
                    var zoom = 1;
                    var windowPadding = 50;
                    var windowHeight = window.outerHeight-windowPadding;
                    var windowWidth =  window.outerWidth-windowPadding;
                    if((windowWidth > windowHeight && heightValue != null) || widthValue == null && heightValue != null){
                        zoom = windowHeight / parseInt(heightValue);
                    } else
                    if((windowHeight > windowWidth && widthValue != null) || heightValue == null && widthValue != null){
                        zoom = windowWidth / parseInt(widthValue);
                    }
                    appendHtml(document.head,'<style>body { overflow: auto !important; zoom: '+zoom+'; }</style>');
                }
                catch(e){
                    console.log(e.message);
                }
            }
            ";
        #endregion
        #region Вставка скрипта для масштабироавания тела страницы по содержимому
        /// <summary>
        /// Appends a script to the head that holds the zoom code plus a call with the given sizes,
        /// then returns the re-serialized document. The markup needs an html element with a head
        /// child at the top level. Width goes first in the call, matching zoomContentPage's
        /// parameter order.
        /// </summary>
        public static string InjectFitPageScript(string html, string heightText, string widthText)
        {
            var h = new HtmlDocument();
            h.LoadHtml(html);
            var head = h.DocumentNode.ChildNodes["html"].ChildNodes["head"];
            var scriptNode = new HtmlNode(HtmlNodeType.Element, h, 0);
            scriptNode.Name = "script";
            scriptNode.InnerHtml = $"{ZoomContentPageScript} zoomContentPage('{widthText}','{heightText}');";
            head.AppendChild(scriptNode);
            using (var sw = new StringWriter())
            {
                h.Save(sw);
                return sw.ToString();
            }
        }
        #endregion
        // Компораторр для сравнения узлов
        private class NodeComparer : IEqualityComparer<HtmlNode>
        {
            /// <summary>
            /// Nodes are equal when their outer HTML matches after trimming and lowercasing, so the
            /// same link or style tag from both heads counts once.
            /// </summary>
            public bool Equals(HtmlNode x, HtmlNode y)
            {
                return x.OuterHtml.Trim().ToLower() == y.OuterHtml.Trim().ToLower();
            }

            /// <summary>
            /// Hashes the same normalized text that Equals compares, which Union needs to group
            /// equal nodes.
            /// </summary>
            public int GetHashCode(HtmlNode obj)
            {
                return obj.OuterHtml.Trim().ToLower().GetHashCode();
            }
        }
        /// <summary>
        /// Returns the trimmed value of one declaration from an inline style string, or an empty
        /// string when the name is absent. A ';' is appended first so the last declaration also
        /// ends with one. Example: for 'line-height: 2; height: 800px' and 'height', the first hit
        /// follows a '-' and is skipped; ' height:' is found next and '800px' is returned. Matching
        /// is case-sensitive.
        /// </summary>
        public static string GetHtmlAttributeValue(string attrText, string valName)
        {
            attrText = !attrText.Trim().EndsWith(";") ? attrText + ";" : attrText;
            var posStart = attrText.IndexOf(valName + ":");
            // Пропускаем совпадение внутри более длинного имени, как "height:" в "line-height:"
            while (posStart > 0 && attrText[posStart - 1] != ';' && !char.IsWhiteSpace(attrText[posStart - 1]))
            {
                posStart = attrText.IndexOf(valName + ":", posStart + 1);
            }
            if (posStart == -1)
            {
                return "";
            }
            posStart += valName.Length + 1;
            var posEnd = attrText.IndexOf(";", posStart);
            return attrText.Substring(posStart, posEnd-posStart).Trim();
        }
        /// <summary>
        /// html1's body goes into the left half (lPage) and html2's into the right half (rPage).
        /// The two head element sets are merged without duplicates. Each inner div keeps its page's
        /// body width and floats toward the centre line.
        /// </summary>
        public static string CombineHtml(string html1, string html2)
        {
            var h1 = new HtmlDocument();
            var h2 = new HtmlDocument();
            var h3 = new HtmlDocument();
            h1.LoadHtml(html1);
            h2.LoadHtml(html2);
            var list1 = h1.DocumentNode.ChildNodes["html"].ChildNodes["head"].Descendants().Where(x => x.Name != "#text");
            var list2 = h2.DocumentNode.ChildNodes["html"].ChildNodes["head"].Descendants().Where(x => x.Name != "#text");
            var bodyNode1 = h1.DocumentNode.ChildNodes["html"].ChildNodes["body"];
            var bodyNode2 = h2.DocumentNode.ChildNodes["html"].ChildNodes["body"];
            // These defaults apply only when a body has no style attribute; a style without width
            // or height yields an empty string instead.
            var w1 = "100%";var w2 = "100%";
            var h11 = "100%"; var h22 = "100%";
            // Any exception while reading the styles is swallowed, which keeps whatever values
            // were set before it.
            try
            {
                if(bodyNode1.Attributes!=null && bodyNode1.Attributes["style"] != null)
                {
                    w1 = GetHtmlAttributeValue(bodyNode1.Attributes["style"].Value, "width");
                    h11 = GetHtmlAttributeValue(bodyNode1.Attributes["style"].Value, "height");
                }
                if (bodyNode2.Attributes != null && bodyNode2.Attributes["style"] != null)
                {
                    w2 = GetHtmlAttributeValue(bodyNode2.Attributes["style"].Value, "width");
                    h22 = GetHtmlAttributeValue(bodyNode2.Attributes["style"].Value, "height");
                }
            }
            catch { }
            // The height comes from the first page unless that is empty or a percentage, in which
            // case the second page's is used; a percentage result then becomes empty. Example:
            // '100%' and '800px' give '800px'. Two defaults give '', which the script turns into
            // null, so zoom stays 1.
            var h_value = h11.EndsWith("%") || h11.Length == 0 ? h22 : h11;
            h_value = h_value.EndsWith("%") ? "" : h_value;
            // Union keeps first occurrences in order, html1's head elements before html2's.
            var all = list1.Union(list2, new NodeComparer()).ToList();
            var htmlNode = new HtmlNode(HtmlNodeType.Element, h3, 0);
            htmlNode.Name = "html";
            var headNode = new HtmlNode(HtmlNodeType.Element, h3, 0);
            headNode.Name = "head";
            var bodyNode = new HtmlNode(HtmlNodeType.Element, h3, 0);
            bodyNode.Name = "body";
            var divNode1 = new HtmlNode(HtmlNodeType.Element, h3, 0);
            divNode1.Name = "div";
            var divNode2 = new HtmlNode(HtmlNodeType.Element,h3,0);
            divNode2.Name = "div";
            var divNode1Body = new HtmlNode(HtmlNodeType.Element,h3,0);
            divNode1Body.Name = "div";
            divNode1Body.InnerHtml = bodyNode1.InnerHtml;
            var divNode2Body = new HtmlNode(HtmlNodeType.Element, h3, 0);
            divNode2Body.Name = "div";
            divNode2Body.InnerHtml = bodyNode2.InnerHtml; 
            var scriptNode = new HtmlNode(HtmlNodeType.Element, h3, 0);
            scriptNode.Name = "script";
            // Width is passed as null so only the height can drive the zoom.
            scriptNode.InnerHtml = $"{ZoomContentPageScript} zoomContentPage(null, '{h_value}');";
            var bodyStyle = new HtmlNode(HtmlNodeType.Element, h3, 0);
            bodyStyle.Name = "style";
            // The script's body rule carries !important, so it overrides this overflow: hidden
            // once it runs.
            bodyStyle.InnerHtml = $"body {{overflow: hidden; }}";
            // The left half ends at the centre (right: 50%) and the right half starts there (left:
            // 50%).
            divNode1.SetAttributeValue("style","width: 50%;height:100%;position: absolute;right: 50%;");
            divNode1.SetAttributeValue("id", "lPage");
            divNode2.SetAttributeValue("style", "width: 50%;height:100%;position: absolute;left: 50%;");
            divNode2.SetAttributeValue("id", "rPage");
            divNode1Body.SetAttributeValue("style", $"position: relative;width: {w1};height: 100%;float: right;");
            divNode2Body.SetAttributeValue("style", $"position: relative;width: {w2};height: 100%;float: left;");
            htmlNode.AppendChild(headNode);
            htmlNode.AppendChild(bodyNode);
            bodyNode.AppendChild(divNode1);
            bodyNode.AppendChild(divNode2);
            divNode1.AppendChild(divNode1Body);
            divNode2.AppendChild(divNode2Body);
            all.ForEach(x =>
            {
                headNode.AppendChild(x);
            });
            headNode.AppendChild(scriptNode);
            headNode.AppendChild(bodyStyle);
            h3.DocumentNode.AppendChild(new HtmlNode(HtmlNodeType.Element, h3, 0)
            {
                Name = "!DOCTYPE HTML"
            });
            h3.DocumentNode.AppendChild(htmlNode);
            using (var sw = new StringWriter())
            {
                h3.Save(sw);
                return sw.ToString();
            }
        }
    }
}
