using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace Gauge
{
	/// <summary>
	/// Analogue gauge control.
	/// </summary>
	public class Gauge : System.Windows.Forms.UserControl
	{
		private float width=200;
		private float height=200;
		private float maxvalue=100;
		private float minvalue=0;
		private float currentvalue=0;
		private int divisions=10;
		private float minangle=-35;
		private float maxangle=215;
		private int numinterlines=5;	//Number of lines between large divisions
		private string title="Title";
		private string units="Units";
		private int numdec=0;	//Number of decimals shown on display
		private Color gaugefacecolor=Color.Black;
		private Color gaugenumcolor=Color.White;
		private Color titlecolor=Color.Red;
		private Color unitscolor=Color.White;
		private Color needlecolor=Color.Orange;

		private Bitmap bmp;

		//Impact where it is installed; elsewhere the font found for the name may be a symbol font
		private static string facefont=Array.Exists(new InstalledFontCollection().Families,f=>f.Name=="Impact") ? "Impact" : FontFamily.GenericSansSerif.Name;

		[Category("Layout")]
		public System.Drawing.Size GaugeSize
		{
			get
			{
				return new Size((int)width,(int)width);
			}
			set
			{
				width=(float)value.Width;
				height=width;
                this.Size = new System.Drawing.Size((int)width, (int)width);	//Circular
				drawFace();
				this.Refresh();	//Force Repaint
			}
		}

		[Category("Layout")]
		public float MaxValue
		{
			get
			{
				return maxvalue;
			}
			set
			{
				maxvalue=value;
				drawFace();
				this.Refresh();	//Force Repaint
			}
		}

		[Category("Layout")]
		public int NumberOfDecimals
		{
			get
			{
				return numdec;
			}
			set
			{
				numdec=value;
				drawFace();
				this.Refresh();	//Force Repaint
			}
		}

		[Category("Layout")]
		public float MinValue
		{
			get
			{
				return minvalue;
			}
			set
			{
				minvalue=value;
				drawFace();
				this.Refresh();	//Force Repaint
			}
		}

		[Category("Layout")]
		public float CurrentValue
		{
			get
			{
				return currentvalue;
			}
			set
			{
				currentvalue=value;
				this.Refresh();
			}
		}

		[Category("Layout")]
		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title=value;
				drawFace();
				this.Refresh();	//Force Repaint
			}

		}

		[Category("Layout")]
		public string Units
		{
			get
			{
				return units;
			}
			set
			{
				units=value;
				drawFace();
				this.Refresh();	//Force Repaint
			}
		}

		[Category("Layout")]
		public int NumberDivisions
		{
			get
			{
				return divisions;
			}
			set
			{
				divisions=value;
				drawFace();
				this.Refresh();	//Force Repaint
			}

		}

		[Category("Layout")]
		public int NumberIntermediateLines
		{
			get
			{
				return numinterlines;
			}
			set
			{
				numinterlines=value;
				drawFace();
				this.Refresh();	//Force Repaint
			}

		}

		//-------------------------
		// DRAW FACE
		//-------------------------
		protected void drawFace() 
		{
			//Create bitmap
			if(bmp!=null) bmp.Dispose();
			bmp= new Bitmap((int)width,(int)height);

			Graphics g=Graphics.FromImage(bmp);
			g.SmoothingMode=SmoothingMode.AntiAlias;
			g.TextRenderingHint=System.Drawing.Text.TextRenderingHint.AntiAlias;

			//Contour Image solid
			g.Clear(Color.Transparent);
			
			using(Brush br=new SolidBrush(gaugefacecolor))
			{
				using(Brush br2=new SolidBrush(titlecolor))
				{
					using(Brush br3=new SolidBrush(unitscolor))
					{
						//Background
						g.FillEllipse(br,0,0,width,width);

						//Circular control region
						GraphicsPath path=new GraphicsPath();
						path.AddEllipse(0,0,width+1,height+1);
						Region oldregion=this.Region;
                        this.Region = new Region(path);
						if(oldregion!=null) oldregion.Dispose();
						path.Dispose();

						//Text formatation
						StringFormat strformat=new StringFormat();
						
						//Draw title
						Font fontTitle=new Font(facefont,(float)(width*0.08),FontStyle.Italic ,GraphicsUnit.Point ,0);
						float titlewidth=width/2-g.MeasureString(title,fontTitle).Width/2-10;
						float titlestrwidth=g.MeasureString(title,fontTitle).Width;
						float titleheight=height*0.7f;
						RectangleF titlerectF=new RectangleF(titlewidth,titleheight,titlestrwidth,fontTitle.GetHeight(g)+2);
						g.DrawString(title,fontTitle,br2,titlerectF,strformat);

						//Draw units
						titleheight+=fontTitle.GetHeight(g);
						fontTitle.Dispose();
						fontTitle=new Font(facefont,width*0.05f,FontStyle.Regular ,GraphicsUnit.Point ,0);
						titlewidth=width/2-g.MeasureString(units,fontTitle).Width/2+10;
						titlestrwidth=g.MeasureString(units,fontTitle).Width;
						titlerectF=new RectangleF(titlewidth,titleheight,titlestrwidth,fontTitle.GetHeight(g)+2);
						g.DrawString(units,fontTitle,br3,titlerectF,strformat);
						fontTitle.Dispose();
						strformat.Dispose();
					}
				}
			}

			// Draw scale lines

			using(Pen pen=new Pen(gaugenumcolor,1))
			{
				using(Brush br3=new SolidBrush(unitscolor))
				{
					float height=this.width*0.075f;
					float pequeheight=this.width*0.04f;
					float angatrans=(this.maxangle-this.minangle)/this.divisions;
					Font fontnum=new Font(facefont,this.width*0.065f,FontStyle.Regular,GraphicsUnit.Point,0);
					
					float radio=this.width/2;
			
					for(int i=divisions;i>=0;i--)
					{
						float ang=(float)((this.minangle+angatrans*i)*Math.PI/180);
					
						float x_ini=radio+(float)(Math.Cos(ang)*(radio-height));
						float y_ini=radio-(float)(Math.Sin(ang)*(radio-height));
						float x_fin=radio+(float)(Math.Cos(ang)*radio);
						float y_fin=radio-(float)(Math.Sin(ang)*radio);
					
						g.DrawLine(pen,x_ini,y_ini,x_fin,y_fin);

						//Intermediate lines
						for(int j=0;j<this.numinterlines && i!=divisions;j++)
						{
							ang=(this.minangle+angatrans*i+angatrans/(this.numinterlines+1)*(j+1))*(float)Math.PI/180;
							float x_ini2=radio+(float)(Math.Cos(ang)*(radio-pequeheight));
							float y_ini2=radio-(float)(Math.Sin(ang)*(radio-pequeheight));
							float x_fin2=radio+(float)(Math.Cos(ang)*radio);
							float y_fin2=radio-(float)(Math.Sin(ang)*radio);

							g.DrawLine(pen,x_ini2,y_ini2,x_fin2,y_fin2);
						}

						//The vertical offset of the text depends on the 
						//angle of the line, so this factor shifts it 
						//according to the line's vertical extent.
						float factor=1-(y_ini-y_fin)/height;

						//Adjustment for font height
						float y_text=y_ini-factor*fontnum.GetHeight(g)/2;

						string txt;
					
						float numtxt;

						if(this.numdec>0)
						{
							//Number of decimal formatting according to Config
							string strdecimals="0.";
							for(int k=0;k<this.numdec;k++)
							{
								strdecimals+="0";
							}

							numtxt=(this.maxvalue-this.minvalue)/this.divisions;
							numtxt=(this.divisions-i)*numtxt+this.minvalue;
							txt=numtxt.ToString(strdecimals);
						}
						else	//No decimals
						{
							numtxt=(this.maxvalue-this.minvalue)/this.divisions;
							numtxt=(this.divisions-i)*numtxt+this.minvalue;
							txt=numtxt.ToString("0");
						}

						SizeF sf=g.MeasureString(txt,fontnum);

					
						//Text width might change depending on the angle, 
						//so this factor displaces the text towards the 
						//center as it approaches vertical.
						float factortxt=(x_ini-x_fin)/height;

						float x_text=x_ini-sf.Width/2+factortxt*(sf.Width/2);
						
						
						g.DrawString(txt,fontnum,br3,x_text,y_text);
					}
							
					
					using(Pen pen2=new Pen(Color.DarkGray,2))
					{
						g.DrawEllipse(pen2,0,0,width,width);
					}
					fontnum.Dispose();
				}
			}
			g.Dispose();
		}	//End drawFace()

		//-------------------------
		// PAINT: face, then the needle at the current value
		//-------------------------
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g=e.Graphics;
			g.SmoothingMode=SmoothingMode.AntiAlias;
			g.DrawImage(bmp,0,0);

			float val=currentvalue;
			if(val<minvalue) val=minvalue;
			if(val>maxvalue) val=maxvalue;

			//the scale runs from maxangle at minvalue to minangle at maxvalue
			float ang=(float)((maxangle-(val-minvalue)/(maxvalue-minvalue)*(maxangle-minangle))*Math.PI/180);
			float radio=width/2;
			using(Pen pen=new Pen(needlecolor,width*0.02f))
			{
				g.DrawLine(pen,radio,radio,radio+(float)(Math.Cos(ang)*radio*0.85),radio-(float)(Math.Sin(ang)*radio*0.85));
			}
			using(Brush br=new SolidBrush(needlecolor))
			{
				g.FillEllipse(br,radio-width*0.04f,radio-width*0.04f,width*0.08f,width*0.08f);
			}
			base.OnPaint(e);
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components!=null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private System.ComponentModel.Container components=null;

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// Gauge
			// 
			this.Name="Gauge";
		}
		#endregion

		/// <summary>
		/// Default Constructor
		/// </summary>
		public Gauge()
		{
			InitializeComponent();

			//Avoids flickering
			SetStyle(ControlStyles.UserPaint, true); 
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			//Draw the gauge
			drawFace();
		}
	}
}
