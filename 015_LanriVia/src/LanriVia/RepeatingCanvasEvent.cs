using System;
using DradaVexPdf;

namespace LanriVia
{
    [Serializable]
    internal class RepeatingCanvasEvent : IElement
    {
        public static string DefaultFormat;
        private bool enabled;
        private IPageBox handler;
        private IMetadata target;
        public IPageBox GetHandler()
        {
            return handler;
        }
        public void SetHandler(IPageBox A_0)
        {
            handler = A_0;
        }
        public IMetadata GetTarget()
        {
            return target;
        }
        public void SetTarget(IMetadata A_0)
        {
            target = A_0;
        }
        public bool GetIsReady()
        {
            return isReady;
        }
        public void SetIsReady(bool A_0)
        {
            isReady = A_0;
        }
        private bool isReady = true;
        public bool IsEnabled()
        {
            return enabled;
        }
        public RepeatingCanvasEvent(bool A_0)
        {
            enabled = A_0;
        }

        public static string DescribeFlag(bool A_0)
        {
            int id = 1;
            if (A_0)
            {
                return RepeatingCanvasInPdfPageEventParams.b("", id);
            }
            return RepeatingCanvasInPdfPageEventParams.b("", id);
        }

        public void Report(IVisitor A_0)
        {
            int id = 12;
            if (A_0 == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", id));
            }
            A_0.ᜇ(DescribeFlag(IsEnabled()));
        }

        static RepeatingCanvasEvent()
        {
            int id = 9;
            DefaultFormat = RepeatingCanvasInPdfPageEventParams.b("", id);
        }
    }

    [Serializable]
    internal class TimestampValue : PdfString
    {
        private DateTime timestamp;
        public DateTime GetTimestamp()
        {
            return timestamp;
        }
        public void SetTimestamp(DateTime A_0)
        {
            if (A_0 != timestamp)
            {
                timestamp = A_0;
                Text(FormatTimestamp(A_0));
            }
        }
        public TimestampValue()
        {
        }

        public TimestampValue(DateTime A_0) : this()
        {
            SetTimestamp(A_0);
        }

        private static string FormatTimestamp(DateTime A_0)
        {
            int id = 18;
            return String.Format(RepeatingCanvasInPdfPageEventParams.b("", id), A_0);
        }
    }
}
