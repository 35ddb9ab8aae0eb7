using System;

namespace LanriVia
{
  internal class PageTextItem : PageEventBase
  {
    // Private instance variables.

    private string label;

    private string value;

    private int index;

    public string Label
    {
      get { return label; }
      set { label = value; }
    }

    public string Value
    {
      get { return this.value; }
      set { this.value = value; }
    }

    public int Index
    {
      get { return index; }
      set { index = value; }
    }

    public PageTextItem()
      : base()
    {}

    public PageTextItem(string A_0, string A_1, int A_2) : base()
    {
      if (A_0 == null || A_1 == null)
      {
        throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("ſž»ƚ¿ªŻƄƦÎ ȻŴžɯɳɷɼՃŴžόߚ˷˻˺š±̙˿ϢŴžӝâԽԻ̷ԸٝŴžܗࠛࠞࠖࠍ࠮ξˢ˹ɯࠐࠋǰŴžȕ૝଼ෟ࡚ࡣഭ഍اࢦŴžݩ௫௨డ૟ह߿ߜ࢜ŴžউⱯⰩⰓⱉⱲŴžϿϼⱹ்࡚ஹŴ", 8));
      }

      label = A_0;
      value = A_1;
      index = A_2;
    }

    public override void Apply(IVisitor visitor)
    {
      if (visitor == null)
      {
        throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("rqwvIRۣۙۗNLOQ^HAE@CG䏋ٌԥϩָٌٌΎԗԬL0.=85;$'/:,ϝҀnkhhhroҁӞ؏Հn<=)xwtwv{mz˧Ƈƃnԡ*tq|}|䌒՗ю4֡ԧΰթ.no", 3));
      }

      this.AddLabel(this.Label);
      this.AddValue(this.Value);
      this.AddIndex(Index);
      base.Apply(visitor);
    }

    private void AddLabel(string A_0)
    {
      PdfString text;

      if (A_0 == null)
      {
        throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("vuzy紹翁﹩唑㎑哌哙嶃ࠟ嶆噷噆炂㌴噴噷℧哏㭣ー吶㎼䊾䊩䊾䊝％，߼۸Ո,/0,％％,，々堈䴬峨峆巀巃図⍗⍄⍘⍑⍖⍤⇎✼⍄⍖⍙⌰㹪䊾䊩䊾䊸㍂＊，/0,％％¾⍞⍃⍬⍄⍙⍁⍅⍔⍔⍬⍄⍏⍔⍁⍔⍪⍐⍍⍁☔☞⍰⍄⍒❏⇢⇰✐☔☞⍰⍄⍒❶⍞⍜⍜⍅⍙⍔⍁☒⍃⍁⍁⍆⍁⌨⍑✺✝✄✜⍳⎕⎕⌳⌰⌴⌫⌱⌤௫㨯㩩ᐁ㨚ఁ᐀㨚᐀㨚ఀ᐀㨋᐀఍᐀㨚౐᐀㨚月࿍઀౥᐀㨚౩᐀㨚ఀ᐀ᛰ㦋ᐂ࿍᐀఍఍൭ᐰ℀᐀Ꙁ⸀堠㸮", 0));
      }

      text = new PdfString(A_0);

      jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("{z}|:<;", 0), text);
    }

    private void AddValue(string A_0)
    {
      PdfString text;

      if (A_0 == null)
      {
        throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("WVa`ZY$ъ(Wђ)!`'-,+ћ#&W w}~|/385!<'дҪϲjjZk[ummᅞ§ӓѿԾ֤×ٰըʩҬؓۨԫ׮ԯ¿۬݁ق؅؅㇝lk]^ld^mbᏘee—æݞܝ幍࠸࠭࿟௔㞇邘ļطԮκ࠲तथǫ愼㫽㶾ಟޢ౤ࡦൟࡵᐔ㆖ḪἰᔣŏṅʸžĿँܩ߫߆źݽྴⅽῒᵛίᆺ↙ᖔɴ႒ᗚᄺ㇈㒹㞋㞂㊈䢈㚰㛰þǺًҵڳݚմЖ••▨▩ℱ⇥⇟┈礥嶍璞瀳猿ߵ݁ѬϷ", 14));
      }

      text = new PdfString(A_0);

      jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("89;?+?", 14), text);
    }

    private void AddIndex(int A_0)
    {
      IntegerElement number;

      number = new IntegerElement((long)A_0);

      jp(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("TS\\][%ӓ", 19), number);
    }
  }
}
