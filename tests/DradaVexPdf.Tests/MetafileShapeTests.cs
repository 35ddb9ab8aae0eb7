using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using Xunit;
using static DradaVexPdf.Tests.Helpers;

namespace DradaVexPdf.Tests
{
    /// <summary>Shapes of metafile records played onto a canvas that records the calls it gets.</summary>
    public class MetafileShapeTests
    {
        /// <summary>The names of the calls the canvas got, in order.</summary>
        public static class Log
        {
            public static readonly List<string> Calls = new List<string>();

            public static void Record(string call)
            {
                Calls.Add(call);
            }
        }

        /// <summary>A PDF page canvas whose every drawing call only records its name.</summary>
        static object RecordingCanvas()
        {
            Type canvas = Library.GetType("LanriVia.RenderBase", true);
            ModuleBuilder module = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("RecordingCanvas"), AssemblyBuilderAccess.Run).DefineDynamicModule("RecordingCanvas");
            TypeBuilder type = module.DefineType("RecordingCanvas", TypeAttributes.Public, Library.GetType("LanriVia.BrushedImagePainter", true));
            foreach (MethodInfo method in canvas.GetMethods(Any))
            {
                if (!method.IsAbstract)
                    continue;
                ParameterInfo[] parameters = method.GetParameters();
                MethodBuilder body = type.DefineMethod(method.Name, MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig, method.ReturnType, Array.ConvertAll(parameters, p => p.ParameterType));
                ILGenerator il = body.GetILGenerator();
                il.Emit(OpCodes.Ldstr, method.Name);
                il.Emit(OpCodes.Call, typeof(Log).GetMethod("Record"));
                if (method.ReturnType != typeof(void))
                    il.Emit(OpCodes.Ldloc, il.DeclareLocal(method.ReturnType));
                il.Emit(OpCodes.Ret);
                type.DefineMethodOverride(body, method);
            }
            // never run: the canvas is made without a constructor call
            type.DefineConstructor(MethodAttributes.Private, CallingConventions.Standard, Type.EmptyTypes).GetILGenerator().Emit(OpCodes.Ret);
            return FormatterServices.GetUninitializedObject(type.CreateType());
        }

        /// <summary>The arguments of the drawing calls a layouter announces, each call then taken as done.</summary>
        static readonly List<object[]> Announced = new List<object[]>();

        static void Announce(object sender, object arguments)
        {
            Announced.Add((object[])Call(arguments, "GetArguments"));
            Call(arguments, "SetChanged", true);
        }

        /// <summary>A layouter drawing on the given page, made 400 x 300 points.</summary>
        static object LayouterOnAPage(object page)
        {
            Set(page, "bounds", new RectangleF(0, 0, 400, 300));
            object layouter = Blank("LanriVia.ElementLayouter");
            Set(layouter, "layoutState", page);
            return layouter;
        }

        [Fact]
        public void AWatermarkRunsAlongTheDiagonalOfTheInnerArea()
        {
            object layouter = LayouterOnAPage(Blank("LanriVia.RepeatingCanvas"));
            Type handler = Library.GetType("LanriVia.PageEventHandler", true);
            Set(layouter, "changeHandler", Delegate.CreateDelegate(handler, typeof(MetafileShapeTests).GetMethod("Announce", Any)));
            object courier = Blank("LanriVia.CourierFont");
            Library.GetType("LanriVia.CanvasElement2", true).GetField("fontSize", Any).SetValue(courier, 12f);
            object font = New("LanriVia.CanvasProxy", courier);
            Announced.Clear();

            Call(layouter, "DrawRotatedText", "Draft", font);

            // the diagonal of a 400 x 300 area makes 36.87 degrees with its width (cosine 400 / 500); the context keeps the rotation as its depth
            object context = Assert.Single(Announced)[3];
            Assert.Equal(-36.87f, (float)Call(context, "GetCanvasDepth"), 2);
        }

        [Fact]
        public void ARoundLineCapIsAsWideAsThePen()
        {
            object page = Blank("LanriVia.RepeatingCanvas");
            Library.GetType("LanriVia.ContentBuffer", true).GetField("objectTable", Any).SetValue(page, New("LanriVia.RepeatingCanvasCollection"));
            object layouter = LayouterOnAPage(page);
            Set(layouter, "contentBuffer", new StringBuilder());
            Set(layouter, "textBuffer", new StringBuilder());
            Type painterType = Library.GetType("LanriVia.BrushedImagePainter", true);
            object painter = RecordingCanvas();
            painterType.GetField("pageContext", Any).SetValue(painter, layouter);
            object context = New("LanriVia.CanvasSettings");

            // a stroke hands its caps half the width of its pen, here one of 8
            PointF[] line = { new PointF(10, 10), new PointF(100, 10) };
            painterType.GetMethod("DrawLineEnds", Any).Invoke(painter, new object[] { LineCap.Round, line, 0, 1, 4f, context });

            // the cap is drawn as a disc in the box the context is given
            Assert.Equal(8f, ((RectangleF)Call(context, "GetPageBounds")).Width);
        }

        [Fact]
        public void AnEllipseRecordIsFilledAndOutlinedAsAnEllipse()
        {
            object context = New("LanriVia.CanvasSettings");
            Call(context, "SetIsDrawn", true);
            object player = New("LanriVia.PathRenderer", MetafileType.Emf, context);
            Call(player, "SetCanvas", RecordingCanvas());
            object state = player.GetType().GetField("canvasState", Any).GetValue(player);
            state.GetType().GetField("hdc", Any).SetValue(state, new IntPtr(0x7A11));
            Call(state, "SetFillBrush", Brushes.Red);
            Call(state, "SetStrokePen", Pens.Black);
            IntPtr record = Marshal.AllocHGlobal(16);
            try
            {
                Marshal.Copy(new[] { 10, 20, 110, 70 }, 0, record, 4);
                Log.Calls.Clear();

                Call(player, "PaintShape", record);
            }
            finally
            {
                Marshal.FreeHGlobal(record);
            }

            Assert.Equal(new[] { "FillEllipse", "DrawEllipse" }, Log.Calls.ToArray());
        }
    }
}
