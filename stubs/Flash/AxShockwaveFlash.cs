// A plain stand-in for the Flash ActiveX host (AxShockwaveFlashObjects.AxShockwaveFlash, the wrapper
// of the Flash player control), which cannot run here. It has only the members WinRecordView and
// MasterBus.Utils.RcFlash* use. It keeps the movie path, every call made into the movie (Calls) and
// the values returned to it (ReturnValues), and plays the movie's side of the ExternalInterface talk
// that the code handles: "SwfInitCompleted" once the control is shown with a movie, and
// "PageChanged" when the host shows a model or goes to a page.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace AxShockwaveFlashObjects
{
    public delegate void _IShockwaveFlashEvents_FlashCallEventHandler(object sender, _IShockwaveFlashEvents_FlashCallEvent e);

    public class _IShockwaveFlashEvents_FlashCallEvent
    {
        public string request;

        public _IShockwaveFlashEvents_FlashCallEvent(string request)
        {
            this.request = request;
        }
    }

    public class AxShockwaveFlash : Control, ISupportInitialize
    {
        /// <summary>Requests the host sent into the movie, oldest first.</summary>
        public readonly List<string> Calls = new List<string>();
        /// <summary>Values the host returned for the movie's requests, oldest first.</summary>
        public readonly List<string> ReturnValues = new List<string>();

        public string Movie { get; set; }

        public AxHost.State OcxState { get; set; }

        public event _IShockwaveFlashEvents_FlashCallEventHandler FlashCall;

        public void SetReturnValue(string returnValue)
        {
            ReturnValues.Add(returnValue);
        }

        public string CallFunction(string request)
        {
            Calls.Add(request);
            Invalidate();

            XElement call = XElement.Parse(request);
            XElement[] args = call.Element("arguments").Elements().ToArray();
            switch ((string)call.Attribute("name"))
            {
                case "SetModelXml":
                    // The movie shows the first page it was given.
                    RaiseFlashCall("PageChanged", args[1].Value);
                    break;
                case "GotoPage":
                    RaiseFlashCall("PageChanged", args[0].Value);
                    break;
            }
            return "<undefined/>";
        }

        private void RaiseFlashCall(string name, params string[] numbers)
        {
            if (FlashCall == null) return;
            var call = new XElement("invoke", new XAttribute("name", name), new XAttribute("returntype", "xml"),
                new XElement("arguments", numbers.Select(n => new XElement("number", n))));
            FlashCall(this, new _IShockwaveFlashEvents_FlashCallEvent(call.ToString(SaveOptions.DisableFormatting)));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!string.IsNullOrEmpty(Movie))
                BeginInvoke(new Action(() => RaiseFlashCall("SwfInitCompleted")));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            string text = Movie + "\r\n" + (Calls.Count > 0 ? Calls[Calls.Count - 1] : "");
            TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
