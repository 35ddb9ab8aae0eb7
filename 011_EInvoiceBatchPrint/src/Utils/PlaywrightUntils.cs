using EInvoiceBatchPrint.Models;
using Microsoft.Playwright;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace EInvoiceBatchPrint.Utils
{
    /// <summary>
    /// HTML to PDF through headless Chromium. Pages are kept in a pool and reused across invoices;
    /// the browser is the one the PlaywrightChromiumPath setting names.
    /// </summary>
    public static class PlaywrightUntils
    {
        private static readonly ConcurrentQueue<PageWrapper> pagePool = new ConcurrentQueue<PageWrapper>();
        private static IPlaywright playwright;
        private static IBrowser browser;

        /// <summary>
        /// Starts the browser on first use and opens pages until the pool holds at least size.
        /// </summary>
        public static async Task CreatePagePool(int size)
        {
            if (browser == null)
            {
                playwright = await Playwright.CreateAsync();
                browser = await playwright.Chromium.LaunchAsync(new BrowserTypeLaunchOptions { ExecutablePath = Utilities.GetConfigValue("PlaywrightChromiumPath") });
            }
            while (pagePool.Count < size)
            {
                pagePool.Enqueue(new PageWrapper(await browser.NewPageAsync(), Guid.NewGuid().ToString()));
            }
        }

        /// <summary>
        /// Lays the HTML out at browserWidth and prints it on the paper size. fitPageToPdf scales it
        /// to the page width, detectWidthHeight to the page height as well; margins are in points.
        /// </summary>
        public static async Task<byte[]> GenerateFromHtml(string html, string paperSize, bool detectWidthHeight, bool portrait, float scale, int browserWidth,
            bool fitPageToPdf, float marginTop, float marginBottom, IEnumerable<Cookie> cookies)
        {
            PageWrapper wrapper;
            while (!pagePool.TryDequeue(out wrapper))
            {
                await CreatePagePool(1);
            }
            try
            {
                IPage page = wrapper.Page;
                wrapper.UseCount++;
                if (cookies != null)
                {
                    await page.Context.AddCookiesAsync(cookies);
                }
                await page.SetViewportSizeAsync(browserWidth, 1000);
                await page.SetContentAsync(html);

                // Paper in CSS pixels (96 per inch), A5 unless A4.
                float width = paperSize == Constants.PaperSize.A4 ? 794 : 559;
                float height = paperSize == Constants.PaperSize.A4 ? 1123 : 794;
                if (!portrait)
                {
                    (width, height) = (height, width);
                }
                float top = marginTop * 96 / 72, bottom = marginBottom * 96 / 72;
                if (fitPageToPdf || detectWidthHeight)
                {
                    int contentWidth = await page.EvaluateAsync<int>("document.documentElement.scrollWidth");
                    int contentHeight = await page.EvaluateAsync<int>("document.documentElement.scrollHeight");
                    scale = width / Math.Max(contentWidth, browserWidth);
                    if (detectWidthHeight)
                    {
                        scale = Math.Min(scale, (height - top - bottom) / contentHeight);
                    }
                    scale = Math.Max(0.1f, Math.Min(2f, scale));
                }
                return await page.PdfAsync(new PagePdfOptions
                {
                    Format = paperSize,
                    Landscape = !portrait,
                    PrintBackground = true,
                    Scale = scale,
                    Margin = new Margin { Top = top.ToString(CultureInfo.InvariantCulture) + "px", Bottom = bottom.ToString(CultureInfo.InvariantCulture) + "px" }
                });
            }
            finally
            {
                pagePool.Enqueue(wrapper);
            }
        }
    }
}
