/*
 * Two composite shapes built from SVG primitives. SvgTopSetLogo wraps raw logo markup from
 * resources in a translated group, optionally scaled. SvgTopSetRcaZone draws a rectangle filled
 * with a two-stop vertical gradient. It can add caption text at the top left and a scaled logo in
 * the bottom-right corner.
 */
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
using System;
using System.Drawing;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    public class SvgTopSetLogo : ISvgShape
    {
        public string Id { get; set; } = "";
        public string Text { get; set; } = "";
        public Data.BowTieFont Font { get; set; } = null;
        public Color TextColor { get; set; } = Color.Empty;
        public float Scale { get; set; } = 1;
        public SvgTopSetLogo() { }
        public PointF Location { get; set; }
        public SizeF Size
        {
            // The reported size scales the fixed native 252 by 125, so Scale 0.3 gives 75.6 by
            // 37.5; the setter discards assignments.
            get { return new SizeF(this.NativeSize.Width*Scale, this.NativeSize.Height*Scale);  }
            set { }
        }
        public SizeF NativeSize { get => new SizeF(252, 125); }

        public SvgElement GetSvgElement()
        {
            SvgGroup gp = new SvgGroup();
            gp.Id = this.Id;            
            gp.Transform = "translate(" + this.Location.X.ToStringInv() + "," +
                        this.Location.Y.ToStringInv() + ")";
            string svgEls = Properties.Resources.svgTopSetLogo3;
            SvgRaw raw = new SvgRaw();
            // At scale 1 no scale transform is written.
            if(this.Scale != 1)
            {                
                raw.Transform="scale(" + Scale.ToStringInv() + "," + this.Scale.ToStringInv() + ")";
            }
            raw.InnerXml = svgEls;
            gp.Add(raw);

            return gp;

        }
    }
    public class SvgTopSetRcaZone  : ISvgShape
    {
        public string Id { get; set; } = "";
        public PointF Location { get; set; } = PointF.Empty;
        public SizeF Size { get; set; } = SizeF.Empty;
        public string Text { get; set; } = "";
        public Data.BowTieFont Font { get; set; } = new Data.BowTieFont("Arial", 8, false, false);        
        public Color TextColor { get; set; } = Color.WhiteSmoke;
        public bool ShowLogo { get; set; } = false;
        public Color StartColor { get; set; } = Color.Pink;
        public double StartOpacity { get; set; } = 0.6;
        public Color EndColor { get; set; } = Color.Blue;
        public double EndOpacity { get; set; } = 0.3;

        public SvgTopSetRcaZone() { }

        public SvgElement GetSvgElement()
        {
            SvgGradient grad = new SvgGradient();
            // A new Guid on each call gives every zone a distinct gradient id, so url references
            // from several zones in one document do not clash.
            grad.Id = "gr" + Guid.NewGuid().ToString();
            SvgStop stpTop = new SvgStop { Color = StartColor.ToSvgRgb(), Offset = 0.0, Opacity = this.StartOpacity };
            SvgStop stpEnd = new SvgStop { Color = EndColor.ToSvgRgb(), Offset = 1.0, Opacity = this.EndOpacity};
            grad.Stops.Add(stpTop);
            grad.Stops.Add(stpEnd);

            SvgGroup gp = new SvgGroup();
            gp.Transform = "translate(" + this.Location.X.ToStringInv() + "," + this.Location.Y.ToStringInv() + ")";
            SvgRect rc = new SvgRect();
            // Attaching the gradient to the rectangle's Defs lets the enclosing group hoist it
            // into its defs block, where the fill url finds it.
            rc.Defs.Add(grad);
            rc.FillStyle.Fill = grad.Id.ToSvgUrl();
            rc.StrokeStyle.Stroke = "black";
            rc.X = 0;
            rc.Y = 0;
            rc.Height = this.Size.Height;            
            rc.Width = this.Size.Width;
            gp.Add(rc);
            if(!string.IsNullOrEmpty(this.Text))
            {
                SvgText t = new SvgText();
                t.Text = this.Text;
                t.Font.SetFrom(this.Font, this.TextColor);
                t.X = 3;
                // Y is LineHeight times Size plus a 3-unit padding; for example, LineHeight 1.2
                // and Size 8 give 12.6.
                t.Y =t.Font.LineHeight*t.Font.Size+3;
                gp.Add(t);

            }
            if(this.ShowLogo)
            {
                SvgTopSetLogo logo = new SvgTopSetLogo();
                logo.Scale = 0.3f;

                // Subtracting the logo's scaled size places it flush with the bottom-right corner.
                // A 300 by 200 zone puts it at (224.4, 162.5), and a zone smaller than the logo
                // gives negative coordinates.
                float x = this.Size.Width - logo.Size.Width;
                float y = this.Size.Height - logo.Size.Height;
                logo.Location = new PointF(x, y);

                gp.Add(logo.GetSvgElement());

            }

            return gp;
        }
    }
  

}
