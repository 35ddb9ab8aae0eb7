using System;
namespace LanriVia {
    internal class PageHeaderElement : BaseElement {
        private string header;
        private string footer;
        private ItemList content;
        [System.Runtime.CompilerServices.SpecialName]
        public string GetHeader() {
            return this.header;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetHeader(string value) {
            if (this.header != value) {
                this.header = value;
            }
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string GetFooter() {
            return this.footer;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetFooter(string value) {
            if (this.footer != value) {
                this.footer = value;
            }
        }
        [System.Runtime.CompilerServices.SpecialName]
        public ItemList GetContent() {
            return this.content;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetContent(ItemList value) {
            if ((object)this.content != (object)value) {
                this.content = value;
            }
        }
        public override void aad(RenderContext A_0) {
            if (A_0 == null) {
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("韍韍鍴逻遄逽逢逽逢趻趩赸赪走賯賩賯賱賴賱趯賮", 15));
            }
            this.AddFirstMarker();
            this.AddSecondMarker();
            this.WriteHeader(this.GetHeader());
            this.WriteFooter(this.GetFooter());
            this.WriteContent(this.GetContent());
            base.aad(A_0);
        }
        private void AddFirstMarker() {
            ChildEntry lex = new ChildEntry(DradaVexPdf.PdfDocumentControl.DecryptString("琼琠瑺瑣瑺瑝瑿瑠瑼瑏瑝瑽瑺瑦瑽瑟瑴瑰瑰瑹瑪瑢瑬瑪", 4));
            this.ᝰ(DradaVexPdf.PdfDocumentControl.DecryptString("琼琠瑺瑣瑺瑝瑿瑠瑼瑏瑝瑽瑺瑦瑽瑟瑴瑰瑰瑹瑪瑢瑬瑪", 4), lex);
        }
        private void AddSecondMarker() {
            ChildEntry lex = new ChildEntry(DradaVexPdf.PdfDocumentControl.DecryptString("卵司玩糳玩玡玶糡訲糧玱玥玪玡卣玡玻玪玦死", 13));
            this.ᝰ(DradaVexPdf.PdfDocumentControl.DecryptString("卵司玩糳玩玡玶糡訲糧玱玥玪玡卣玡玻玪玦死", 13), lex);
        }
        private void WriteFooter(string A_0) {
            ChildEntry lex = new ChildEntry(A_0);
            this.ᝰ(DradaVexPdf.PdfDocumentControl.DecryptString("卵孒孲孚孷孻孴孼", 9), lex);
        }
        private void WriteHeader(string A_0) {
            ChildEntry lex = new ChildEntry(A_0);
            this.ᝰ(DradaVexPdf.PdfDocumentControl.DecryptString("嘴嚩嘫嚱嘻嚳嘡嚬", 9), lex);
        }
        private void WriteContent(ItemList A_0) {
            if (A_0 == null) {
                throw new System.Exception(DradaVexPdf.PdfDocumentControl.DecryptString("領領鎺道過道銊道鈅鉩遞選這語銜銎銊鉩遛道銊郋郚銂銌選鈅鈺錹鉊銊郋郚遊", 18));
            }
            this.ᝰ(DradaVexPdf.PdfDocumentControl.DecryptString("領領鎺道過道銊道鈅鉩遞選這語銜銎銊鉩遛道銊郋郚銂銌選鈅鈺錹鉊銊郋郚遊", 18), A_0);
        }
    }
}
