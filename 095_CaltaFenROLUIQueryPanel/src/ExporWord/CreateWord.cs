/*
 * Packs an HtmlStructure into one multipart/related MIME text: a header, the page HTML as a base64
 * part, one base64 part per image, and a closing boundary. The constructor builds all of it, so
 * SaveAs and GetBytes only serialise the finished text.
 */
using System;
using System.IO;
using System.Text;

namespace CaltaFen.ROL.UI.QueryPanel.ExporWord
{
    public class CreateWord
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder();

        public CreateWord(HtmlStructure html)
        {
            text.AppendLine(@"From: =?utf-8?B?08kgV2luZG93cyBJbnRlcm5ldCBFeHBsb3JlciA4ILGjtOY=?=
Subject: 
Date: Tue, 3 May 2011 10:56:17 +0800
MIME-Version: 1.0
Content-Type: multipart/related;
	type=text/html;
	boundary=----=_NextPart_000_0000_01CC0980.BAA1C6D0
X-MimeOLE: Produced By Microsoft MimeOLE V6.1.7600.16385

");

            text.AppendLine(@"------=_NextPart_000_0000_01CC0980.BAA1C6D0
Content-Type: text/html;
	charset=utf-8
Content-Transfer-Encoding: base64
Content-Location: =?utf-8?B?ZmlsZTovL0U6XLPM0PJcSFRNTLfWzvZc0MK9qM7Esb7OxLW1Lmh0bWw=?=
");
            // InsertLineBreaks wraps the base64 at 76 characters per line.
            text.AppendLine(Convert.ToBase64String(Encoding.UTF8.GetBytes(html.GetHtml()), Base64FormattingOptions.InsertLineBreaks));

            foreach (var item in html.ImgDict)
            {
                text.AppendLine(@"

------=_NextPart_000_0000_01CC0980.BAA1C6D0
Content-Type: image/png
Content-Transfer-Encoding: base64");
                // The location is the image key as an RFC 2047 base64 encoded-word, so the
                // imagedata src written by HtmlStructure resolves to this part.
                text.AppendLine("Content-Location: =?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(item.Key)) + "?=");
                text.AppendLine();
                text.AppendLine(Convert.ToBase64String(item.Value));

            }
            text.AppendLine(@"
------=_NextPart_000_0000_01CC0980.BAA1C6D0--");
        }

        public void SaveAs(string path)
        {
            File.WriteAllText(path, text.ToString());
        }

        public Byte[] GetBytes()
        {
            return Encoding.UTF8.GetBytes(text.ToString());
        }


    }
}
