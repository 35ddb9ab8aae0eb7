using System;

namespace LanriVia
{
  internal class CanvasOptions : PageEventBase
  {
    // Private instance variables.

    private ElementSet header;

    private string caption;

    private PageTextItem footer;

    private ImageElement logo;

    private int pageCount;

    private ElementList border;

    public ElementSet Header
    {
      get { return header; }
      set { header = value; }
    }

    public string Caption
    {
      get { return caption; }
      set { caption = value; }
    }

    public PageTextItem Footer
    {
      get { return footer; }
      set { footer = value; }
    }

    public ImageElement Logo
    {
      get { return logo; }
      set { logo = value; }
    }

    public int PageCount
    {
      get { return pageCount; }
      set { pageCount = value; }
    }

    public ElementList Border
    {
      get { return border; }
      set { border = value; }
    }

    public CanvasOptions() : base()
    {
    }

    public override void Apply(IVisitor visitor)
    {
      if (visitor == null)
      {
        throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("£¢Î /5-4&?/3û6+6𧞰𧞵𧞲𧞧13*ĺη+8ð®£¯ε𧞷𧞴\"(𧞯𧞳𧞳𧞮û+378𧞰𧞰𧞾ú𧞻𧞱𧞶*>𧞿𧞱ú𧞷𧞳𧞸𧞻𧞷𧞻𧞮𧞳:*:'𧞽'𧟁'4&𧞰11@88ú///2ú.5-´0063῜777:!𧞷𧞭𧞻𧞞𧞶/'4.𧞾32𧞻𧞾.𧞯+𧞻𧞾𧞻𧞲𧞴𧞳𧞾-𧞶'𧞰.𧞓𧞴𧝗í𧞩𧞵𧞥𧞬𧟅"
, 9));
      }

      this.AddType();
      this.AddHeader(Header);
      this.AddCaption(Caption);
      this.AddFooter(Footer);
      this.AddLogo(Logo);
      this.AddPageCount(PageCount);
      this.AddBorder(Border);
      base.Apply(visitor);
    }

    private void AddType()
    {
      ContentTemplate template;

      template = jy(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("¥«°¯Û™ชٙީѹΛ?Žڎϝé­¤ä¥¾¡¢ñ­á« ›ź𧞑𧞖𧞘𧞓𧞒𧞔𧞮ê𧞡𧞠𧞣ä‹ל𧞤𧞓𧞗𧞒𧞓𧞒²ê¡¢ڢçŢ𧞨𧞢𧞟ƒìҌҎϋӖϿ³", 9));

      this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("¥«°¯Û™ชٙީѹΛѕѠыљʴߝ╟ѳѻҸг˙𧞙𧞕𧞦𧞙𧞝𧞨𧞓𧞏𧞔𧞘¦Ӧճ͐Ң㏏‡ߜޝܚٛ𧞣+1๎"
, 9), template);
    }

    private void AddHeader(ElementSet A_0)
    {
      ContentTemplate template;

      template = jy(A_0.ToString());

      this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("óñþõıඹවૠੁऔයൾ྽ྰྕउɯږ૛ਟಝⷔڇ़ڵױࢅँນ྽ྰ྽ѣº්چ๩͗Ӓԃֿۣǿ", 5), template);
    }

    private void AddCaption(string A_0)
    {
      ContentTemplate template;

      if (A_0 == null)
      {
        throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("«ª¼ǽ þၔೄၒјˤϬف̈$ϘҞόӛ÷ϐԂеӜϛÝƟڛۄ¾ƠÞũƞￚ<=&ŔĿƈ@ŌŎœũি𧞙𧞛𧞬𧞟𧞝𧞮𧞢𧞠𧞣ࢄඝางҔ˨ۻۓé߄㒥௩᜵΢ɸڷô¼ºíŁߐâवᗣᐣӿඖࢬԸ˼ࢤ㑧ᝋնӝ얾."
, 16));
      }

      template = jy(A_0);

      this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("ĵò·÷ѵΟ̄́ϗӂָҸؿւս˳˲č)ŪŸ˭ŨûĂ÷ȪȈØƬ˲ఏԡͿ϶ڲ׭ֱѤاнᣧ౫ព঒ٽਔ߬ॽӀᣣિ᳜˒", 16), template);
    }

    private void AddFooter(PageTextItem A_0)
    {
      if (A_0 == null)
      {
        throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("©¨½º ႡჍᰑả࣎ऄᕔΩƈꮜʳʍ࣎ড়／%̄͋Қˤ𧞚ᑂГѺӾԼլ»ձҬӁͱاղମਦ࿗ᓔἴ˸⏂ҥišگఀ⧱ᏯრʄᲙʦӒъ֛۴࣪𧞜𧞛𧞍𧞊𧞍䡖᣺ïðàɓҼέӐѫѭͦԕӦլө𧞚Ԧʂԏăοٺޫެٳ؅ףҩٟրάΛҼԈӔӴ⌤؅ë"
, 0));
      }

      Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("³²ÅĦĥ", 0), A_0);
    }

    private void AddLogo(ImageElement A_0)
    {
      ArrayElement item;

      if (A_0 == null)
      {
        throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("Ą¡òūŮګࠛ܌ל𧞼𧞻𧞎𧞐𧞍𧞌𧞄𧞃膊ሊ˿ŭ¼À·Ŷǅԧڇ­ߑ੝ᗑሏܐቼ།౯呼唗𧞏𧞂𧞑𧞒𧞌唙呀咊咙ࡩܡ꿨꿪렼롳샿᜙ᘝ𧞂𧞐𧞎𧞆𧞒𧞇𧞎𧞋𧞅𧞴愊𧞩𧞞𧞧𧞟𧞨𧞟𧞩𧞝𧞔𧞝𧞓𧞸Ⴛ౿ഢ", 7));
      }

      item = new ArrayElement(A_0);

      Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("ćĆūĀĞ", 7), item);
    }

    private void AddPageCount(int A_0)
    {
      IntegerElement count;

      count = new IntegerElement((long)A_0);

      Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("®­ÁÀÑ", 17), count);
    }

    private void AddBorder(ElementList A_0)
    {
      if (A_0 == null)
      {
        throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("¥¤×ðð²", 4));
      }

      Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("µ´ÆĨħ", 4), A_0);
    }
  }
}
