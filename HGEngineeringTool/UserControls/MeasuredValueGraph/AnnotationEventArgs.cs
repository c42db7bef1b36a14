/*
 * Carries one graph background update: a span's x start and width, its colour category, and the
 * previous update's category, which decides whether a new band starts.
 */
using System;

namespace HGEngineeringTool.UserControls.MeasuredValueGraph
{
    public class AnnotationEventArgs : EventArgs
    {
        public enum ColorType
        {
            Normal,
            ErrorOrAlarm,
            NotAcquired,
        }

        public double XPoint { get; set; }
        public double Width { get; set; }
        public ColorType BackgroundColorType { get; set; }
        public ColorType LastBackgroundColorType { get; set; }
    }
}
