/*
 * Runs a two-player flicking game on a Windows CE device: each side shoots its own pieces to knock
 * the opponent's off the board, against a person or a computer player. The constructor loads the
 * sound, reads settings from the ini file, loads the theme images, builds every control hidden,
 * sizes the parallel ball arrays and starts the bouncing demo. The string field page selects what
 * OnPaint and DrawScreen draw and which controls are shown. Two timers drive play: Go2 calls
 * moveit, which starts the BestBall search on a worker thread and later launches its shot, and
 * BallsMoving calls DoBalls to animate pieces and settle turns and rounds. The Copy arrays hold a
 * snapshot that copyballs writes and restoreballs reads back, so the search can try shots on the
 * live arrays and undo them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;

namespace Scatto
{
	public partial class Scatto : System.Windows.Forms.Form
	{
		int border = 19;
		int inborder = 5;
		int topborder = 30;
		/// <summary>
		/// piece is the sprite size in pixels and the stride in the ball strip, and piece2 is half
		/// of it, used as the piece radius when BestBall spreads its aim.
		/// </summary>
		int piece = 38;
		int piece2 = 19;
		/// <summary>
		/// The strip holds one sprite per color side by side, so color c is cut from x = c*piece,
		/// e.g. color 5 from x = 190.
		/// </summary>
		Bitmap ballsimage; // colored balls
		Bitmap topimage; // top score
		Bitmap bottomimage; // bottom score
		Bitmap exitimage; // exit menu image
		Bitmap menuimage; // menu image
		Bitmap menuitemsimage; // menu items image
		Bitmap boardimage; // board image
		Bitmap backimage; 
		Bitmap forthimage;
		Bitmap shotimage;
		Bitmap helpimage;
		public static Bitmap helpboximage;
		Bitmap buttonimage;
		Bitmap radioboximage;
		Bitmap comboboximage;
		Bitmap rotateleftimage;
		Bitmap rotaterightimage;
		Bitmap messageimage;
		Bitmap soundonimage;
		Bitmap boardempty; 
		public static Bitmap boardOff; 
		Bitmap boardOff2; 
		public static ImageAttributes imageAttributes = new ImageAttributes();
		/// <summary>
		/// A shot's travel is speed squared times friction, so a shot at maxspeed 10 may run
		/// 10*10*3 = 300 pixels.
		/// </summary>
		double friction=3;
		/// <summary>
		/// True while BestBall runs on its worker thread; PickMoveMatch, PickMoveClass, ok_click
		/// and Quit check it before they touch the pieces.
		/// </summary>
		bool thread=false;
		bool soundon=true;
		/// <summary>
		/// Number of 40-pixel row steps between the two starting rows in match mode; newgame sets
		/// it to 7, or to 5 when screensize is 1.
		/// </summary>
		int topline = 7; 
		PictureBox top = new PictureBox();
		PictureBox bottom = new PictureBox();
		PictureBox helpbox = new PictureBox();
		gbutton ok = new gbutton();
		gbutton cancel = new gbutton();
		gbutton ok_rules = new gbutton();
		gbutton close = new gbutton();
		pbutton exit = new pbutton();
		pbutton fMenu = new pbutton();
		gbutton player1rotate = new gbutton();
		gbutton player2rotate = new gbutton();
		pbutton back = new pbutton();
		pbutton help = new pbutton();
		pbutton forth = new pbutton();
		pbutton shot = new pbutton();
		gradiobox player1cpu = new gradiobox();
		gradiobox player1human = new gradiobox();
		gradiobox player2cpu = new gradiobox();
		gradiobox player2human = new gradiobox();
		gcheckbox soundonoff = new gcheckbox();
		gradiobox theme0 = new gradiobox();
		gradiobox theme1 = new gradiobox();
		gradiobox theme2 = new gradiobox();
		gradiobox gamematch = new gradiobox();
		gradiobox gamerandom = new gradiobox();
		gcombobox player1level = new gcombobox();
		gcombobox player2level = new gcombobox(); 
		gmenuitems fMenuItems = new gmenuitems();
		ArrayList levellist = new ArrayList();
		glabel themes = new glabel(); 
		glabel gamemodes = new glabel(); 
		Graphics drawit;
		Graphics drawit2;
		Graphics showit;
		[DllImport("coredll")]
		private static extern IntPtr FindWindow(string className, string wndName);
		[DllImport("coredll.dll")]		 
		private static extern bool SetForegroundWindow(IntPtr hWnd);
		int ScreenWidth=-1; // screen width, scatto play size
		int ScreenHeight=-1; // screen height, scatto play size
		int screensize=0; // 0 - portait mode, 2 - landscape mode, 1 - dasktop mode
		int oldscreensize=0; // 0 - portait mode, 2 - landscape mode, 1 - dasktop
		int[] BallsStatus; // holds the state of balls, 0 - m not visible, 1 - visible
		int[] BallsColor; // holds the balls color, 0..20
		int[] BallsPlayer; // holds ball's allegiance - player1 or player2
		double[] BallsSpeed; // holds ball's speed, the distance ball can go if hit
		double[] BallsDirection; // holds ball's direction, the angle ball can run if hit
		double[] BallsPath; // holds the distance that a ball still can run
		/// <summary>
		/// This axis grows upward: every draw places the sprite at ScreenHeight minus this value.
		/// </summary>
		double[] BallsTop; // holds the coordinate of top part of the ball
		double[] BallsLeft; // holds the coordinate of left part of the ball 
		/// <summary>
		/// The Copy arrays are the snapshot made by copyballs. BestBall, getdistance and obstacle
		/// read them to plan, while simulated shots run on the live arrays, and restoreballs
		/// returns the live arrays to the snapshot.
		/// </summary>
		int[] BallsStatusCopy;
		int[] BallsColorCopy;
		int[] BallsPlayerCopy;
		double[] BallsSpeedCopy;
		double[] BallsDirectionCopy;
		double[] BallsPathCopy;
		double[] BallsTopCopy;
		double[] BallsLeftCopy;
		Rectangle[] refreshit;
		Rectangle box;
		Rectangle box2;
		int Player = 1; // Player who is making a move
		string Player1 = "H"; // H - human, C - computer
		string Player2 = "C"; // H - human, C - computer
		int Player2Color = 5; // color of balls
		int Player1Color = 1; // color of balls
		int Player2Level = 0; // computer level, 0 - beginner, 1 - novice, 2 - amateur, 3 - expert, 4 - master
		int Player1Level = 0; // computer level, 0 - beginner, 1 - novice, 2 - amateur, 3 - expert, 4 - master
		int Player2Score = 0; // player2 score
		int Player1Score = 0; // player1 score
		double maxspeed = 10; // maximum final intial that can have a ball while moving
		/// <summary>
		/// page is "", "balls", "game", "class", "rules" or "options"; prepage keeps the page that
		/// was open when a menu item was picked, so that Ok and Cancel can go back to it.
		/// </summary>
		string page = "";
		string prepage = "";
		string gamemode = "match";
		/// <summary>
		/// PickMoveMatch does nothing while status is "done", and shot_click ignores clicks while
		/// it is empty, which forth_click sets while it builds a new position.
		/// </summary>
		string status = "done";
		/// <summary>
		/// Row indexes of the two sides in match mode; a row lies at 39 + row*linestep, so row 7
		/// lies at 319.
		/// </summary>
		int player1line = 0; 
		int player2line = 0;
		int linestep = 40;
		int positionid =0;
		int colors = 20;
		bool fullscreen = false;
		Font font = new Font("Tahoma", 8, FontStyle.Bold);
		Color textcolor = System.Drawing.Color.Navy;
		/// <summary>
		/// Handshake between the search thread and the timer: -1 while the search runs, -2 once its
		/// shot is launched, the chosen piece when it is ready, -5 when a pause stopped it and -6
		/// when it threw.
		/// </summary>
		int ballid = -1;
		double ballidspeed=0;
		double balliddirection=0;
		Random random = new Random();
		System.Windows.Forms.Timer Go2;
		System.Windows.Forms.Timer BallsMoving;
		System.Windows.Forms.MainMenu mainMenu1;
		int themeid = 1;
		string 	INIPath;
		string inifile = "scatto.ini";
		byte[] m_soundBytes;
		/// <summary>
		/// ballgo is set while a computer move is being searched or played and is cleared when the
		/// turn ends; pause makes the search give up at its next check.
		/// </summary>
		bool ballgo = false;
		bool ballmove = false;
		bool pause = false;
		int ballstotal=10;
		Assembly asm = Assembly.GetExecutingAssembly();
		/// <summary>
		/// The last computer shot in the master class, kept so that shot_click can replay it; -1
		/// means none since the position was made.
		/// </summary>
		double classballdirection=-1;
		int classballid = -1;
		DateTime lastplay = DateTime.Now;
		int lasttick = Environment.TickCount;
		enum Flags
		{
			SND_SYNC = 0x0000,  /* play synchronously (default) */
			SND_ASYNC = 0x0001,  /* play asynchronously */
			SND_NODEFAULT = 0x0002,  /* silence (!default) if sound not found */
			SND_MEMORY = 0x0004,  /* pszSound points to a memory file */
			SND_LOOP = 0x0008,  /* loop the sound until next sndPlaySound */
			SND_NOSTOP = 0x0010,  /* don't stop any currently playing sound */
			SND_NOWAIT = 8192,
			SND_ALIAS = 65536,
			SND_ALIAS_ID = 1114112,
			SND_FILENAME = 131072,
            SND_RESOURCE = 262148
		}
		
		/// <summary>
		/// The PlaySound entry point of coredll, declared to take a byte buffer such as
		/// m_soundBytes in place of a file name.
		/// </summary>
		[DllImport("CoreDll.DLL", EntryPoint="PlaySound", SetLastError=true)]
		private static extern int WCE_PlaySoundBytes(Byte[] szSound, IntPtr hMod, int flags);	
		string MessageBoxCaption = "Scatto";
		/// <summary>
		/// The constructor.
		/// </summary>
		public Scatto()
		{
			//
			// Required for Windows Form Designer support
			// This call is required by the Windows Form Designer.
			//
			InitializeComponent();
			// CodeBase is the full path of the running program; cutting after the last backslash
			// leaves its folder, e.g. "\Games\Scatto.exe" gives "\Games\", to which the ini file
			// name is appended.
			INIPath = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
			INIPath = INIPath.Substring(0, INIPath.LastIndexOf("\\") + 1);

			/*
			 * Loading the audio file.
			 */
			Stream bumstream = asm.GetManifestResourceStream(asm.GetName().Name + ".bum.wav");
			// m_soundBytes holds the whole embedded WAV, read in a single Read call.
			m_soundBytes = new byte[bumstream.Length];
			bumstream.Read(m_soundBytes, 0, (int)bumstream.Length);			
			// ReadSetup must run before LoadTheme, because the ini file sets themeid and LoadTheme
			// picks the images by it.
			ReadSetup();
			LoadTheme();
			// The list order matches the level numbers 0 to 4 stored in Player1Level and
			// Player2Level, which the level lists return through First.
			levellist.Add("Beginner");
			levellist.Add("Novice");
			levellist.Add("Amateur");
			levellist.Add("Expert");
			levellist.Add("Master");
			// Every control starts hidden and disabled; each page later shows its own set through
			// mainpagecontrols, setupcontrols, classcontrols or rulescontrols.
			fMenuItems.Enabled = false;
			fMenuItems.Visible = false;
			fMenuItems.Click += new System.EventHandler(fmenuitems_click);
			fMenuItems.Parent = this;
			close.Visible = false;
			close.Enabled = false;
			close.Font = font;
			close.Click += new System.EventHandler(close_click);
			close.Text = "Close";
			close.Drawbackground = false;
			close.Parent = this;
			helpbox.Parent = this;
			helpbox.Enabled = false;
			helpbox.Visible = false;
			helpbox.Parent = this;
			helpbox.Click += new System.EventHandler(just_click);
			player1rotate.Enabled = false;
			player1rotate.Visible = false;
			// A rotate button keeps its side's color index as text; ok_click, setokbutton and
			// DrawScreen read it back with Convert.ToInt32.
			player1rotate.ShowText = false;
			player1rotate.Text = Player1Color.ToString();
			player1rotate.Click += new System.EventHandler(player1rotate_click);
			player1rotate.Parent = this;
			player2rotate.Enabled = false;
			player2rotate.Visible = false;
			player2rotate.ShowText = false;
			player2rotate.Text = Player2Color.ToString();
			player2rotate.Click += new System.EventHandler(player2rotate_click);
			player2rotate.Parent = this;
			player1level.Visible = false;
			player1level.Enabled = false;
			player1level.Items = levellist;
			player1level.Font = font;
			player1level.List = 5;
			player1level.Click += new System.EventHandler(player1level_click);
			player1level.Resize += new System.EventHandler(resize_click);
            player1level.Parent = this;
			player2level.Visible = false;
			player2level.Enabled = false;
			player2level.Items = levellist;
			player2level.Font = font;
			player2level.List = 5;
			player2level.Click += new System.EventHandler(player2level_click);
			player2level.Resize += new System.EventHandler(resize_click);
            player2level.Parent = this;
			soundonoff.Visible = false;
			soundonoff.Enabled = false;
			soundonoff.Click += new System.EventHandler(soundonoff_click);
			soundonoff.Text = "";
			soundonoff.Parent = this;
			gamematch.Visible = false;
			gamematch.Enabled = false;
			gamematch.Click += new System.EventHandler(gamematch_click);
			gamematch.Text = "Match";
			gamematch.Font = font;
			gamematch.Parent = this;
			gamerandom.Visible = false;
			gamerandom.Enabled = false;
			gamerandom.Click += new System.EventHandler(gamerandom_click);
			gamerandom.Text = "Random sets";
			gamerandom.Font = font;
			gamerandom.Parent = this;
			theme0.Visible = false;
			theme0.Enabled = false;
			theme0.Click += new System.EventHandler(theme0_click);
			theme0.Text = "Sand";
			theme0.Font = font;
			theme0.Parent = this;
			theme1.Visible = false;
			theme1.Enabled = false;
			theme1.Click += new System.EventHandler(theme1_click);
			theme1.Text = "Sky";
			theme1.Font = font;
			theme1.Parent = this;
			theme2.Visible = false;
			theme2.Enabled = false;
			theme2.Click += new System.EventHandler(theme2_click);
			theme2.Text = "Lime";
			theme2.Font = font;
			theme2.Parent = this;
			player1cpu.Visible = false;
			player1cpu.Enabled = false;
			// Both radio boxes of a side start checked; options() sets the real pair before the
			// settings page is shown.
			player1cpu.Check = true;
			player1cpu.Click += new System.EventHandler(player1cpu_click);
			player1cpu.Text = "CPU";
			player1cpu.Align = "Right";
			player1cpu.Font = font;
			player1cpu.Parent = this;
			player2cpu.Visible = false;
			player2cpu.Enabled = false;
			player2cpu.Check = true;
			player2cpu.Click += new System.EventHandler(player2cpu_click);
			player2cpu.Text = "CPU";
			player2cpu.Font = font;
			player2cpu.Parent = this;
			player1human.Visible = false;
			player1human.Enabled = false;
			player1human.Check = true;
			player1human.Click += new System.EventHandler(player1human_click);
			player1human.Text = "Human";
			player1human.Align = "Right";
			player1human.Font = font;
			player1human.Parent = this;
			player2human.Visible = false;
			player2human.Enabled = false;
			player2human.Check = true;
			player2human.Click += new System.EventHandler(player2human_click);
			player2human.Text = "Human";
			player2human.Font = font;
			player2human.Parent = this;
			ok.Visible = false;
			ok.Enabled = false;
			ok.Font = font;
			ok.Click += new System.EventHandler(ok_click);
			ok.Text = "Ok";
			ok.Parent = this;
			ok_rules.Visible = false;
			ok_rules.Enabled = false;
			ok_rules.Font = font;
			ok_rules.Click += new System.EventHandler(ok_rules_click);
			ok_rules.Text = "Ok";
			ok_rules.Parent = this;
			cancel.Visible = false;
			cancel.Enabled = false;
			cancel.Font = font;
			cancel.Click += new System.EventHandler(cancel_click);
			cancel.Text = "Cancel";
			cancel.Parent = this;
			help.Visible = false;
			help.Enabled = false;
			help.Click += new System.EventHandler(help_click);
			help.Parent = this;
			exit.Visible = false;
			exit.Enabled = false;
			exit.Click += new System.EventHandler(quitgame_click);
			exit.Parent = this;
			fMenu.Click += new System.EventHandler(fmenu_click);
			fMenu.Visible = false;
			fMenu.Enabled = false;
			fMenu.Parent = this;
			themes.Font = font;
			themes.Visible = false;
			themes.Label = "Theme";
			themes.Parent = this;
			gamemodes.Font = font;
			gamemodes.Visible = false;
			gamemodes.Label = "Mode";
			gamemodes.Parent = this;
			back.Enabled = false;
			back.Visible = false;
			back.Click += new System.EventHandler(back_click);
			back.Parent = this;
			forth.Enabled = false;
			forth.Visible = false;
			forth.Click += new System.EventHandler(forth_click);
			forth.Parent = this;
			shot.Enabled = false;
			shot.Visible = false;
			shot.Click += new System.EventHandler(shot_click);
			shot.Parent = this;
			top.Parent = this;
			top.Click += new System.EventHandler(just_click);
			bottom.Parent = this;
			bottom.Click += new System.EventHandler(just_click);
			// Pure red is both ends of the color key, so the red background of every sprite drawn
			// with these attributes is left out.
			imageAttributes.SetColorKey(System.Drawing.Color.FromArgb(255,0,0), System.Drawing.Color.FromArgb(255,0,0));
			// Twelve slots, six per side in match mode; all the arrays below are sized from this
			// value, so it must not change once they exist.
			ballstotal = 12;
			BallsStatus = new int[ballstotal];
			BallsColor = new int[ballstotal];
			BallsPlayer = new int[ballstotal]; 
			BallsSpeed = new double[ballstotal];
			BallsDirection = new double[ballstotal];
			BallsPath = new double[ballstotal];
			BallsTop = new double[ballstotal];
			BallsLeft = new double[ballstotal]; 
			BallsStatusCopy = new int[ballstotal];
			BallsColorCopy = new int[ballstotal];
			BallsPlayerCopy = new int[ballstotal];
			BallsSpeedCopy = new double[ballstotal];
			BallsDirectionCopy = new double[ballstotal];
			BallsPathCopy = new double[ballstotal];
			BallsTopCopy = new double[ballstotal];
			BallsLeftCopy = new double[ballstotal];
			refreshit = new Rectangle[ballstotal]; 
			// getting the dimensions of the screen
			ScreenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
			ScreenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
			setsize();
			loadcontrolspicture();
			// size() later compares the mode against this saved value.
			oldscreensize = screensize;
			// The program opens on the demo page; DrawScreen switches the BallsMoving timer on
			// whenever it paints this page.
			page = "balls";
			BouncingBalls();
		}

		/// <summary>
		/// Hands the current theme bitmaps to the controls, redraws the board background and sets
		/// the text colors of the theme; it must follow LoadTheme, as in the constructor and
		/// ok_click.
		/// </summary>
		void loadcontrolspicture()
		{
				fMenu.Picture = menuimage;
				exit.Picture = exitimage;
				fMenuItems.Picture = menuitemsimage;
				help.Picture = helpimage;
				back.Picture = backimage;
				forth.Picture = forthimage;
				shot.Picture = shotimage;
				player1human.Picture = radioboximage;
				player2human.Picture = radioboximage;
				player2cpu.Picture = radioboximage;
				player1cpu.Picture = radioboximage;
				player1rotate.Picture = rotateleftimage;
				player2rotate.Picture = rotaterightimage;
				soundonoff.Picture = soundonimage;
				player1level.Picture = comboboximage;
				player2level.Picture = comboboximage;
				gamematch.Picture = radioboximage;
				gamerandom.Picture = radioboximage;
				theme0.Picture = radioboximage;
				theme1.Picture = radioboximage;
				theme2.Picture = radioboximage;
				ok.Picture = buttonimage;
				cancel.Picture = buttonimage;
				ok_rules.Picture = buttonimage;
				close.Picture = buttonimage;
			setbackground();
			// Themes 0, 1 and 2 are the Sand, Sky and Lime radio boxes; any other themeid keeps
			// the colors from before.
			if(themeid==0)
			{
				textcolor = System.Drawing.Color.Brown;
				player1level.ForeColor = System.Drawing.Color.White;
				player2level.ForeColor = System.Drawing.Color.White;
				ok.ColorActive = System.Drawing.Color.White;
				ok.ColorInActive = System.Drawing.Color.Tan;
				cancel.ColorActive = System.Drawing.Color.White;
				cancel.ColorInActive = System.Drawing.Color.Tan;
				ok_rules.ColorActive = System.Drawing.Color.White;
				ok_rules.ColorInActive = System.Drawing.Color.Tan;
				close.ColorActive = System.Drawing.Color.White;
				close.ColorInActive = System.Drawing.Color.Tan;
			}
			else if(themeid==1)
			{
				textcolor = System.Drawing.Color.Navy;
				player1level.ForeColor = System.Drawing.Color.White;
				player2level.ForeColor = System.Drawing.Color.White;
				ok.ColorActive = System.Drawing.Color.White;
				ok.ColorInActive = System.Drawing.Color.LightSteelBlue;
				cancel.ColorActive = System.Drawing.Color.White;
				cancel.ColorInActive = System.Drawing.Color.LightSteelBlue;
				ok_rules.ColorActive = System.Drawing.Color.White;
				ok_rules.ColorInActive = System.Drawing.Color.LightSteelBlue;
				close.ColorActive = System.Drawing.Color.White;
				close.ColorInActive = System.Drawing.Color.LightSteelBlue;
			}
			else if(themeid==2)
			{
				textcolor = System.Drawing.Color.DarkGreen;
				player1level.ForeColor = System.Drawing.Color.White;
				player2level.ForeColor = System.Drawing.Color.White;
				ok.ColorActive = System.Drawing.Color.White;
				ok.ColorInActive = System.Drawing.Color.LimeGreen;
				cancel.ColorActive = System.Drawing.Color.White;
				cancel.ColorInActive = System.Drawing.Color.LimeGreen;
				ok_rules.ColorActive = System.Drawing.Color.White;
				ok_rules.ColorInActive = System.Drawing.Color.LimeGreen;
				close.ColorActive = System.Drawing.Color.White;
				close.ColorInActive = System.Drawing.Color.LimeGreen;
			}
			// These colors come from textcolor, so they follow the theme branch above.
			player1cpu.ForeColor = textcolor;
			player1human.ForeColor = textcolor;
			player2cpu.ForeColor = textcolor;
			player2human.ForeColor = textcolor;
			gamematch.ForeColor = textcolor;
			gamerandom.ForeColor = textcolor;
			gamemodes.ForeColor = textcolor;
			themes.ForeColor = textcolor;
			theme0.ForeColor = textcolor;
			theme1.ForeColor = textcolor;
			theme2.ForeColor = textcolor;
			fMenu.Refresh();
			exit.Refresh();
			help.Refresh();
		}

		/// <summary>
		/// Cuts a ScreenWidth by ScreenHeight window centered on point (160,160) of the board image
		/// into boardempty, e.g. a 240 by 320 screen takes source rectangle (40, 0, 240, 320); each
		/// screen mode then gets the same top and bottom images.
		/// </summary>
		void setbackground()
		{
			Graphics graph = Graphics.FromImage(boardempty);			
			graph.DrawImage(boardimage, 0, 0, new Rectangle(160-ScreenWidth/2, 160-ScreenHeight/2, ScreenWidth, ScreenHeight), GraphicsUnit.Pixel);
			graph.Dispose();
			if(screensize==1)
			{
				top.Image=topimage;
				bottom.Image=bottomimage;
				return;
			}
			if(screensize==0)
			{
				top.Image=topimage;
				bottom.Image=bottomimage;
				return;
			}
			if(screensize==2)
			{
				top.Image=topimage;
				bottom.Image=bottomimage;
			}

		}
		
		/// <summary>
		/// Puts the six pieces of each side in a row 40 pixels apart, at x = 1, 41, 81, 121, 161
		/// and 201, on the rows held in player1line and player2line; in landscape (screensize 2)
		/// the rows become columns. Slots 0 to 5 go to player 1 when player 1 is human, else to
		/// player 2.
		/// </summary>
		void matchposition()
		{
			if(screensize==0 || screensize==1)
			{
				for(int i=0; i<6; i++)
				{
					// Row position: BallsTop = 39 + row*40, so row 0 lies at 39 and row 7 at 319.
					BallsLeft[i] = 1 + i*40;
					BallsStatus[i] = 1;
					BallsDirection[i]=0;
					BallsSpeed[i] = 0;
					BallsPath[i] = 0;
					if(Player1=="H")
					{
						BallsColor[i] = Player1Color;
						BallsPlayer[i] = 1;
						BallsTop[i] = 39+player1line*linestep;
					}
					else
					{
						BallsColor[i] = Player2Color;
						BallsPlayer[i] = 2;
						BallsTop[i] = 39+player2line*linestep;
					}
				}
				for(int i=6; i<12; i++)
				{
					BallsLeft[i] = 1 + (i-6)*40;
					BallsStatus[i] = 1;
					BallsDirection[i]=0;
					BallsSpeed[i] = 0;
					BallsPath[i] = 0;
					if(Player1=="H")
					{
						BallsColor[i] = Player2Color;
						BallsPlayer[i] = 2;
						BallsTop[i] = 39+player2line*linestep;
					}
					else
					{
						BallsColor[i] = Player1Color;
						BallsPlayer[i] = 1;
						BallsTop[i] = 39+player1line*linestep;
					}
				}
			}
			if(screensize==2)
			{
				for(int i=0; i<6; i++)
				{
					BallsStatus[i] = 1;
					BallsDirection[i]=0;
					BallsSpeed[i] = 0;
					BallsPath[i] = 0;
					// In landscape the pieces go down a column from ScreenHeight - 1 in 40-pixel
					// steps, and the row number moves the column to the right.
					BallsTop[i]=ScreenHeight - 1 - i*40;
					if(Player1=="H")
					{
						BallsColor[i] = Player2Color;
						BallsPlayer[i] = 2;
						BallsLeft[i] = 1+player2line*linestep;
					}
					else
					{
						BallsColor[i] = Player1Color;
						BallsPlayer[i] = 1;
						BallsLeft[i] = 1+player1line*linestep;
					}
				}
				for(int i=6; i<12; i++)
				{
					BallsTop[i]=ScreenHeight - 1 - (i-6)*40;
					BallsStatus[i] = 1;
					BallsDirection[i]=0;
					BallsSpeed[i] = 0;
					BallsPath[i] = 0;
					if(Player1=="H")
					{
						BallsColor[i] = Player1Color;
						BallsPlayer[i] = 1;
						BallsLeft[i] = 1+player1line*linestep;
					}
					else
					{
						BallsColor[i] = Player2Color;
						BallsPlayer[i] = 2;
						BallsLeft[i] = 1+player2line*linestep;
					}
				}
			}

			// Each new round starts from this layout, so the snapshot is refreshed for back_click
			// and the search.
			copyballs();
		}

		/// <summary>
		/// Starts a game: clears scores and pieces, picks the starting rows for the screen mode,
		/// places the pieces, and switches Go2 on so the computer side can move. fullscreen = true
		/// makes OnPaint hide the main page controls.
		/// </summary>
		void newgame()
		{
			Player = 1;
			Player2Score = 0;
			Player1Score = 0;
			page = "game";
			status = "new";
			for(int i = 0; i < ballstotal; i++)
			{
				BallsDirection[i]=0;
				BallsSpeed[i] = 0;				
				BallsPath[i] = 0;
				BallsStatus[i] = 0;
			}
			fullscreen=true;
			if(gamemode == "match")
			{
				if(screensize==0)
				{
					// Row 0 is the bottom of the board because BallsTop grows upward, so a human
					// player 1 starts at the bottom and the other side at row topline.
					topline = 7; 
					if(Player1 == "H")
					{
						player1line = 0;
						player2line = topline;
					}
					else
					{
						player1line = topline;
						player2line = 0;
					}
				}
				if(screensize==1)
				{
					topline = 5; 
					if(Player1 == "H")
					{
						player1line = 0;
						player2line = topline;
					}
					else
					{
						player1line = topline;
						player2line = 0;
					}
				}
				if(screensize==2)
				{
					topline = 7; 
					if(Player1 == "H")
					{
						player1line = topline;
						player2line = 0;
					}
					else
					{
						player1line = 0;
						player2line = topline;
					}
				}
				matchposition();
			}
			else
			{
				// An empty layout string makes position() draw a random half board and mirror it.
				position("");
			}
			copyballs();
			this.Refresh();
			// The "move" notice is shown only when player 1 is human; for a computer player 1 the
			// Go2 ticks start its search.
			if(Player1 == "H")
			{
				yourmove();
			}
			ballgo = false;
			pause = false;
			Go2.Enabled = true;
		}

		/// <summary>
		/// Leaves the settings without applying them and goes back to the page that was open when
		/// the menu was used.
		/// </summary>
		void cancel_click(object sender, System.EventArgs e)
		{
			page = prepage;		
			setupcontrols(false);
			fMenu.Enabled = true;
			fMenu.Refresh();			
			if(page=="class")
			{
				classcontrols(true);
			}
			this.Refresh();
		}

		void ok_rules_click(object sender, System.EventArgs e)
		{
			rulescontrols(false);
			page = prepage;
			fMenu.Enabled = true;
			fMenu.Refresh();
			if(page=="class")
			{
				classcontrols(true);
			}
			this.Refresh();
		}

		/// <summary>
		/// Applies the settings page. Any change of player types, game mode or levels empties
		/// prepage, so the board goes back to the blank page and the interrupted game is dropped;
		/// colors, sound and theme keep the page that was open.
		/// </summary>
		void ok_click(object sender, System.EventArgs e)
		{
			if(player1cpu.Check==true && Player1!="C" || player2cpu.Check==true && Player2!="C" || player1human.Check==true && Player1!="H" || player2human.Check==true && Player2!="H" || gamemode=="match" && gamematch.Check==false || gamemode=="random" && gamerandom.Check==false || player1level.First!=Player1Level || player2level.First!=Player2Level)
			{
				prepage = "";
			}				
			// A new color is written into the snapshot arrays, so the restoreballs call below
			// carries it onto the board.
			if(Convert.ToInt32(player2rotate.Text)!=Player2Color || Convert.ToInt32(player1rotate.Text)!=Player1Color)
			{
				Player1Color = Convert.ToInt32(player1rotate.Text);
				Player2Color = Convert.ToInt32(player2rotate.Text);
				for(int i=0; i<ballstotal; i++)
				{
					if(BallsPlayerCopy[i]==1)
					BallsColorCopy[i]=Player1Color;
					else
					BallsColorCopy[i]=Player2Color;
				}
			}
			if(soundonoff.Check==true)
			{
				soundon=true;
			}
			else
			{
				soundon=false;
			}
			// Only one box of each pair can be checked, since each click handler unchecks its
			// partner.
			if(player1cpu.Check==true)
			{
				Player1 = "C";
			}
			if(player1human.Check==true)
			{
				Player1 = "H";
			}
			if(player2cpu.Check==true)
			{
				Player2 = "C";
			}
			if(player2human.Check==true)
			{
				Player2 = "H";
			}
			Player1Level = player1level.First;
			Player2Level = player2level.First;
			if(gamematch.Check==true)
			{
				gamemode = "match";
			}
			if(gamerandom.Check==true)
			{
				gamemode = "random";
			}
			// Themes are reloaded only when the choice differs from the current one, since every
			// switch reads all the images again.
			if(theme0.Check==true && themeid!=0)
			{
				themeid = 0;
				LoadTheme();
				loadcontrolspicture();
			}
			if(theme1.Check==true && themeid!=1)
			{
				themeid = 1;
				LoadTheme();
				loadcontrolspicture();
			}
			if(theme2.Check==true && themeid!=2)
			{
				themeid = 2;
				LoadTheme();
				loadcontrolspicture();
			}
			setupcontrols(false);
			// An empty argument writes the current values without resetting them to defaults.
			SaveDefault("");
			page = prepage;		
			fMenu.Enabled = true;
			fMenu.Refresh();			
			if(page=="class")
			{
				classcontrols(true);
			}
			// The demo page is not restored from the backup. A move under way is taken back with it,
			// and the side to move plays again; a running search still hands on its move.
			if(page!="balls")restoreballs();
			// A search still running keeps ballgo set so that its result can still be played.
			if(!thread)ballgo=false;
			this.Refresh();
		}


		void soundonoff_click(object sender, System.EventArgs e)
		{
			setokbutton();
		}

		/// <summary>
		/// Any level list taller than 22 pixels is first shrunk back to 22; then the level list of
		/// this side is shown, because a computer side needs a level.
		/// </summary>
		void player1cpu_click(object sender, System.EventArgs e)
		{
			if(player1level.Height>22)
			{
				player1level.Height=22;
				player1level.Invalidate();
			}
			if(player2level.Height>22)
			{
				player2level.Height=22;
				player2level.Invalidate();
			}
			player1human.Check=false;
			player1level.Visible = true;
			player1level.Enabled = true;
			player1level.Height=22;
			setokbutton();
		}
		void player2cpu_click(object sender, System.EventArgs e)
		{
			if(player1level.Height>22)
			{
				player1level.Height=22;
				player1level.Invalidate();
			}
			if(player2level.Height>22)
			{
				player2level.Height=22;
				player2level.Invalidate();
			}
			player2human.Check=false;
			player2level.Visible = true;
			player2level.Enabled = true;
			player2level.Height=22;
			setokbutton();
		}

		void player1human_click(object sender, System.EventArgs e)
		{
			if(player1level.Height>22)
			{
				player1level.Height=22;
				player1level.Invalidate();
			}
			if(player2level.Height>22)
			{
				player2level.Height=22;
				player2level.Invalidate();
			}
			player1cpu.Check=false;
			player1level.Visible = false;
			player1level.Enabled = false;
			setokbutton();
		}
		void player2human_click(object sender, System.EventArgs e)
		{
			if(player1level.Height>22)
			{
				player1level.Height=22;
				player1level.Invalidate();
			}
			if(player2level.Height>22)
			{
				player2level.Height=22;
				player2level.Invalidate();
			}
			player2cpu.Check=false;
			player2level.Visible = false;
			player2level.Enabled = false;
			setokbutton();
		}

		/// <summary>
		/// Undo: stops the animation, waits until no step is in progress, then puts back the
		/// snapshot made before the last shot.
		/// </summary>
		void back_click(object sender, System.EventArgs e)
		{
			BallsMoving.Enabled = false;
			// Application.DoEvents lets the running tick finish; the timer is switched off again
			// each turn because a handler run in between may have switched it on.
			while(ballmove)
			{
				Application.DoEvents();
				BallsMoving.Enabled = false;
			}
			restoreballs();
			status = "go";
			this.Refresh();
		}

		/// <summary>
		/// Replays the master class position: the snapshot is restored, and if the computer has
		/// already shot, the same piece fires again at maxspeed in the same direction, with path
		/// 10*10*3 = 300. Otherwise Go2 lets the computer search anew.
		/// </summary>
		void shot_click(object sender, System.EventArgs e)
		{
			if(status=="")
			{
				return;
			}
			BallsMoving.Enabled = false;
			while(ballmove)
			{
				Application.DoEvents();
				BallsMoving.Enabled = false;
			}
			forth.Enabled = false;
			forth.Refresh();
			back.Enabled = false;
			back.Refresh();
			shot.Enabled = false;
			shot.Refresh();
			help.Enabled = false;
			help.Refresh();
			restoreballs();
			this.Refresh();
			status = "go";
			pause = false;
			if(classballid>-1)
			{
				ballgo = true;
				BallsDirection[classballid] = classballdirection;
				BallsSpeed[classballid] = maxspeed;
				BallsPath[classballid] = BallsSpeed[classballid]*BallsSpeed[classballid]*friction;
				DoSteps();
			}	
			else
			{
				Go2.Enabled = true;
			}
		}

		/// <summary>
		/// Makes a new random master class position. On a 240 by 320 portrait screen the rectangles
		/// are (4, 34, 194, 84) for the upper half and (4, 164, 194, 84) for the lower; in the
		/// other modes the board is split into left and right halves.
		/// </summary>
		void forth_click(object sender, System.EventArgs e)
		{
			status = "";
			BallsMoving.Enabled = false;
			while(ballmove)
			{
				Application.DoEvents();
				BallsMoving.Enabled = false;
			}
			forth.Enabled = false;
			forth.Refresh();
			back.Enabled = false;
			back.Refresh();
			shot.Enabled = false;
			shot.Invalidate();
			Rectangle player1 = new Rectangle(4, topborder + 4, ScreenWidth-8-piece, ScreenHeight/2-8-topborder-piece);
			Rectangle player2 = new Rectangle(4, ScreenHeight/2 + 4, ScreenWidth-8-piece, ScreenHeight/2 - 8 - topborder-piece);
			if(screensize!=0)
			{
				player1 = new Rectangle(4, topborder + 4, ScreenWidth/2-8-piece, ScreenHeight-8-topborder*2-piece);
				player2 = new Rectangle(ScreenWidth/2 + 4, topborder + 4, ScreenWidth/2-8-piece, ScreenHeight-8-topborder*2 - piece);
			}
			mcposition(player2, player1);
		}

		/// <summary>
		/// While the menu is open the exit button only closes the menu.
		/// </summary>
		void quitgame_click(object sender, System.EventArgs e)
		{
			if(fMenuItems.Enabled==true)
			{
				MenuBack();
				return;
			}
            Quit();
		}

		/// <summary>
		/// Hides the help card and enables again what help_click disabled on the current page; a
		/// level list comes back only for a side set to CPU.
		/// </summary>
		void close_click(object sender, System.EventArgs e)
		{
			close.Enabled = false;
			close.Visible = false;
			helpbox.Visible = false;
			helpbox.Enabled = false;
			help.Enabled = true;
			help.Refresh();
			exit.Enabled = true;
			exit.Refresh();
			if(page=="options")
			{
				player1rotate.Enabled=true;
				player2rotate.Enabled=true;
				player1cpu.Enabled = true;
				player2cpu.Enabled = true;
				player1human.Enabled = true;
				player2human.Enabled = true;
				if(player1cpu.Check==true)
				{
					player1level.Enabled=true;
				}
				else
				{
					player1level.Enabled=false;
				}
				if(player2cpu.Check==true)
				{
					player2level.Enabled=true;
				}
				else
				{
					player2level.Enabled=false;
				}
				player2level.Invalidate();
				gamematch.Enabled = true;
				gamerandom.Enabled = true;
				theme0.Enabled = true;
				theme1.Enabled = true;
				theme2.Enabled = true;
				ok.Enabled=true;
				cancel.Enabled=true;
			}
			if(page=="game" || page=="balls" || page=="")
			{
				fMenu.Enabled=true;
				fMenu.Refresh();
			}
			if(page=="class")
			{
				fMenu.Enabled=true;
				fMenu.Refresh();
				shot.Enabled = true;
				back.Enabled = true;
				forth.Enabled = true;
				shot.Refresh();
				back.Refresh();
				forth.Refresh();
				
			}
			if(page=="rules")
			{
				ok_rules.Enabled = true;
				ok_rules.Refresh();
			}
		}

		/// <summary>
		/// Builds a 180 by 180 help card from helpboximage with text for the current page, shows
		/// it, and disables the page's controls until close_click runs.
		/// </summary>
		void help_click(object sender, System.EventArgs e)
		{
			if(player1level.Height>22)
			{
				player1level.Height=22;
				player1level.Invalidate();
			}
			if(player2level.Height>22)
			{
				player2level.Height=22;
				player2level.Invalidate();
			}
			Bitmap image = new Bitmap(180, 180);
			Graphics imagegraph = Graphics.FromImage(image);
			imagegraph.DrawImage(helpboximage, 0, 0);
			SolidBrush brush = new SolidBrush(textcolor);
			string text = "";
			if(page=="class")
			{
				text = "Improve your game skills by\ntaking a Master class. You\nmay practice with the same\npieces position or generate\nnew position any time. Try to\nrepeat the computer move\nor even make a better one.\nUse icons on the bottom of\nthe screen to undo a move,\nforce computer to make a\nmove or generate the new\nposition.";
				imagegraph.DrawString(text, font, brush, 7, 3);
			}
			else if(page=="game" || page=="" || page=="balls")
			{
				text = "Use the menu located in\nthe top right corner of the\nscreen to begin New game,\ntake a Master class, look\nat the Rules or change\nthe game settings.";
				imagegraph.DrawString(text, font, brush, 15, 20);
			}
			else if(page=="rules")
			{
				text = "Who reads rules?\n\n   Just play!";
				imagegraph.DrawString(text, font, brush, 40, 40);
			}
			else if(page=="options")
			{
				text = "Use controls to pick pieces\ncolor, select who is going to\nmake the first move - you or\nthe computer, choose the\ndifficulty level. Set the game\nmode and a color theme you\nlike better. Sounds could be\nturned on/off.";
				imagegraph.DrawString(text, font, brush, 9, 15);
			}
			imagegraph.Dispose();
			brush.Dispose();
			// The card shown before is replaced and released.
			if(helpbox.Image!=null)helpbox.Image.Dispose();
			helpbox.Image = image;
			helpbox.Visible = true;
			helpbox.Enabled = true;
			close.Enabled = true;
			close.Visible = true;
			close.Refresh();
			help.Enabled = false;
			help.Refresh();
			exit.Enabled = false;
			exit.Refresh();
			fMenu.Enabled = false;
			fMenu.Refresh();
			if(page=="class")
			{
				shot.Enabled = false;
				back.Enabled = false;
				forth.Enabled = false;
				shot.Refresh();
				back.Refresh();
				forth.Refresh();
			}
			if(page=="rules")
			{
				ok_rules.Enabled = false;
				ok_rules.Refresh();
			}
			if(page=="options")
			{
				player1rotate.Enabled=false;
				player2rotate.Enabled=false;
				player1cpu.Enabled = false;
				player2cpu.Enabled = false;
				player1human.Enabled = false;
				player2human.Enabled = false;
				player1level.Enabled=false;
				player2level.Enabled=false;
				gamematch.Enabled = false;
				gamerandom.Enabled = false;
				theme0.Enabled = false;
				theme1.Enabled = false;
				theme2.Enabled = false;
				ok.Enabled=false;
				cancel.Enabled=false;
			}
		}

		/// <summary>
		/// Closes the drop-down menu and enables the buttons that fmenu_click disabled.
		/// </summary>
		void MenuBack()
		{
			fMenuItems.Enabled=false;
			fMenuItems.Visible=false;
			fMenu.Enabled=true;
			fMenu.Refresh();
			exit.Enabled=true;
			exit.Refresh();
			help.Enabled=true;
			help.Refresh();
			this.Refresh();
		}
		
		/// <summary>
		/// Setting pause makes BestBall stop at its next check; the loop pumps messages until the
		/// search thread has ended and any move is over, and clears ballgo only once no step is
		/// running.
		/// </summary>
		void Quit()
		{
			BallsMoving.Enabled = false;
			pause=true;
            while (ballgo || thread)
            {
				if(!ballmove)ballgo=false;
				Application.DoEvents();
				BallsMoving.Enabled = false;
            }
            this.Close();
            Application.Exit();
		}

		/// <summary>
		/// Moves pieces between portrait and landscape: going to landscape, the new top is the old
		/// left plus piece and the new left is ScreenWidth minus the old top; going back does the
		/// reverse.
		/// </summary>
		void rotateballs()
		{
			int temp=0;
			if(oldscreensize==0 && screensize==2)
			{
				for(int i=0; i< ballstotal; i++)
				{
					temp = (int)BallsTop[i];
					BallsTop[i] = BallsLeft[i] + piece;
					BallsLeft[i] = ScreenWidth-temp;
				}
			}
			if(oldscreensize==2 && screensize==0)
			{
				for(int i=0; i< ballstotal; i++)
				{
					temp = (int)BallsTop[i];
					BallsTop[i] = ScreenHeight-BallsLeft[i];
					BallsLeft[i] = temp-piece;
				}
			}
		}
		
		/// <summary>
		/// Reads a layout "x,y;x,y;" in which each entry ends with ';'. Each entry fills the next
		/// slot, and slots id to 2*id-1 get a mirrored copy for the other side. An empty string
		/// draws six random pieces first. Example on 240 by 320: a piece at left 20, top 100 is
		/// mirrored to left 240-20-38 = 182, top 320-100+38 = 258.
		/// </summary>
		void position(string line)
		{
			string ticket;
			int id=0;
			int x=0;
			int y=0;
			for(int i=0; i<ballstotal; i++)
			{
				BallsStatus[i]=0;
				BallsDirection[i]=0;
				BallsSpeed[i]=0;
			}
			// loading balls locations
			while(line.Length>0)
			{
				ticket = line.Substring(0, line.IndexOf(";"));
				x = Convert.ToInt32(ticket.Substring(0, ticket.IndexOf(",")));
				y = Convert.ToInt32(ticket.Substring(ticket.IndexOf(",")+1, ticket.Length-ticket.IndexOf(",")-1));
				// In landscape x and y are swapped into the rotated board, and the parsed pieces
				// go to the opposite side than in portrait.
				if(screensize==2)
				{
					BallsTop[id] = ScreenHeight-x;
					BallsLeft[id] = y-piece;
					if(Player1 != "H")
					{
						BallsColor[id] = Player1Color;
						BallsPlayer[id] = 1;
					}
					else
					{
						BallsColor[id] = Player2Color;
						BallsPlayer[id] = 2;
					}
				}
				else
				{
					BallsTop[id] = y;
					BallsLeft[id] = x;
					if(Player1 == "H")
					{
						BallsColor[id] = Player1Color;
						BallsPlayer[id] = 1;
					}
					else
					{
						BallsColor[id] = Player2Color;
						BallsPlayer[id] = 2;
					}
				}
				BallsStatus[id] = 1;
				id++;
				if(line.Length > line.IndexOf(";")+1)
					line = line.Substring(line.IndexOf(";")+1, line.Length-line.IndexOf(";")-1);
				else
					line = "";
			}
			if(id==0)
			{
				randomposition();
				id=6;
			}
			// The mirror is a point reflection through the board center, adjusted by piece because
			// coordinates mark a sprite corner.
			for(int i=id; i<id*2; i++)
			{
				if(screensize==2)
				{
					BallsTop[i]=ScreenHeight - BallsTop[i-id]+piece;
					BallsLeft[i] = ScreenWidth - BallsLeft[i-id]-piece;
					if(Player1 == "H")
					{
						BallsColor[i] = Player1Color;
						BallsPlayer[i] = 1;
					}
					else
					{
						BallsColor[i] = Player2Color;
						BallsPlayer[i] = 2;
					}
				}
				else
				{
					BallsTop[i]=ScreenHeight - BallsTop[i-id]+piece;
					BallsLeft[i] = ScreenWidth - BallsLeft[i-id]-piece;
					if(Player1 != "H")
					{
						BallsColor[i] = Player1Color;
						BallsPlayer[i] = 1;
					}
					else
					{
						BallsColor[i] = Player2Color;
						BallsPlayer[i] = 2;
					}
				}
				BallsStatus[i] = 1;
			}
			copyballs();

		}

		/// <summary>
		/// Sets up the demo: four pieces with a random direction between 0 and pi, an integer speed
		/// from 3 to 6 and a random color out of 20. On a 240-wide screen pieces 0 and 1 start at
		/// left 44 and 88 and pieces 2 and 3 at 0 and 44, one pair 76 pixels above the other.
		/// </summary>
		void BouncingBalls()
		{
			for(int i=0; i<ballstotal;i++)
			{
				BallsStatus[i]=0;
			}
			for(int i = 0; i < 4; i++)
			{
				BallsDirection[i]=random.NextDouble()*Math.PI;
				BallsSpeed[i] = 3+(int)(random.NextDouble()*4);
				BallsPath[i]=0;
				BallsColor[i] = (int)(random.NextDouble()*colors);
				BallsStatus[i] = 1;
			}
			for(int i = 0; i < 2; i++)
			{
				BallsTop[i] = ScreenHeight/2 + piece*2;
				BallsLeft[i] = ScreenWidth/2 - piece*2 + i*(piece+6);
			}
			for(int i = 2; i < 4; i++)
			{
				BallsTop[i] = ScreenHeight/2;
				BallsLeft[i] = ScreenWidth/2 - piece*2 + (i-3)*(piece+6);
			}
		}

		/// <summary>
		/// Paints the current page: the background and the page's content are drawn with drawit,
		/// then boardOff is put on the screen with showit. Each piece is cut from the ball strip at
		/// color*piece and drawn at (left, ScreenHeight - top).
		/// </summary>
		void DrawScreen()
		{
			if(page=="")
			{
					drawit.DrawImage(boardempty, 0, 0, new Rectangle (0, 0, ScreenWidth, ScreenHeight), GraphicsUnit.Pixel);
					showit.DrawImage(boardOff, 0, 0);
			}
			if(page=="rules")
			{
					drawit.DrawImage(boardempty, 0, 0, new Rectangle (0, 0, ScreenWidth, ScreenHeight), GraphicsUnit.Pixel);
				// The rules text is fixed; its left edge is 115 pixels left of the screen center.
				string text="Objective of the game is to knock the\nopponent's pieces off the board while\nkeeping at least one of your own pieces\non the board. To make a move just tap\nyour piece - hopefully it will collide\nwith your opponent's piece and push it\noff the board. Players alternate turns,\nmaking one move per turn. Winner of a\nround make the first move the next\nround.";
				SolidBrush brush = new SolidBrush(textcolor);
				drawit.DrawString(text, font, brush, ScreenWidth/2 - 115, 40);
				brush.Dispose();
				showit.DrawImage(boardOff, 0, 0);
			}
			if(page=="balls")
			{
					drawit.DrawImage(boardempty, 0, 0, new Rectangle (0, 0, ScreenWidth, ScreenHeight), GraphicsUnit.Pixel);
				for(int i=0;i<ballstotal;i++)
				{
					if(BallsStatus[i]==1)
					{
							drawit.DrawImage(ballsimage, new Rectangle((int)BallsLeft[i], ScreenHeight-(int)BallsTop[i], piece, piece),BallsColor[i]*piece, 0, piece, piece, GraphicsUnit.Pixel, imageAttributes);
					}
				}
				showit.DrawImage(boardOff, 0, 0);
				BallsMoving.Enabled=true;
			}
			if(page=="game" || page=="class")
			{
					drawit.DrawImage(boardempty, 0, 0, new Rectangle (0, 0, ScreenWidth, ScreenHeight), GraphicsUnit.Pixel);
				for(int i=0;i<ballstotal;i++)
				{
					if(BallsStatus[i]==1)
					{
							drawit.DrawImage(ballsimage, new Rectangle((int)BallsLeft[i], ScreenHeight-(int)BallsTop[i], piece, piece),BallsColor[i]*piece, 0, piece, piece, GraphicsUnit.Pixel, imageAttributes);
					}
					// A move that the menu stopped goes on once its page is back (once, not per moving
					// piece), but not while the search thread moves the pieces for its own trials.
					if(ballgo && !thread && !BallsMoving.Enabled && BallsStatus[i]==1 && BallsSpeed[i]>0) DoSteps();
				}
				showit.DrawImage(boardOff, 0, 0);
			}
			if(page=="options")
			{
					drawit.DrawImage(boardempty, 0, 0);
					// The settings page previews both chosen colors side by side, just above the
					// rotate buttons.
					drawit.DrawImage(ballsimage, new Rectangle(ScreenWidth/2-3-piece, player1rotate.Top-8, piece, piece),Convert.ToInt32(player1rotate.Text)*piece, 0, piece, piece, GraphicsUnit.Pixel, imageAttributes);
					drawit.DrawImage(ballsimage, new Rectangle(ScreenWidth/2+3, player1rotate.Top-8, piece, piece),Convert.ToInt32(player2rotate.Text)*piece, 0, piece, piece, GraphicsUnit.Pixel, imageAttributes);
				showit.DrawImage(boardOff, 0, 0);
			}
		}

		/// <summary>
		/// Loads all images of the theme from embedded resources named by kind and themeid, e.g.
		/// ".top1.gif" for theme 1. If any of them fails, the message is shown and the program
		/// exits.
		/// </summary>
		void LoadTheme()
		{
			try
			{
				// loading colored balls image
				ballsimage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".balls" + themeid.ToString() + ".bmp"));
				// getting top image
				topimage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".top" + themeid.ToString() + ".gif"));
				// loading main board image
				boardimage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".board" + themeid.ToString() + ".gif"));
				// getting bottom image
				bottomimage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".bottom" + themeid.ToString() + ".gif"));
				// getting menu image
				menuimage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".menu" + themeid.ToString() + ".gif"));
				// getting menu items image
				menuitemsimage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".menuitems" + themeid.ToString() + ".gif"));
				// getting exit image
				exitimage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".exit" + themeid.ToString() + ".gif"));
				backimage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".back" + themeid.ToString() + ".gif"));
				forthimage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".forth" + themeid.ToString() + ".gif"));
				shotimage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".shot" + themeid.ToString() + ".gif"));
				helpimage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".help" + themeid.ToString() + ".gif"));
				helpboximage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".helpbox" + themeid.ToString() + ".gif"));
				buttonimage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".button" + themeid.ToString() + ".gif"));
				radioboximage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".radiobox" + themeid.ToString() + ".gif"));
				comboboximage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".combobox" + themeid.ToString() + ".gif"));
				rotateleftimage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".rotateleft" + themeid.ToString() + ".gif"));
				rotaterightimage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".rotateright" + themeid.ToString() + ".gif"));
				messageimage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".message" + themeid.ToString() + ".gif"));
				soundonimage = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".soundon" + themeid.ToString() + ".gif"));
			}
			catch(Exception x)
			{
				System.Windows.Forms.MessageBox.Show("Load images : " + x.Message, MessageBoxCaption);	
				Application.Exit();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Form Designer support.
		/// Do not change the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.Go2 = new System.Windows.Forms.Timer();
			this.BallsMoving = new System.Windows.Forms.Timer();
			// 
			// Go2
			// 
			this.Go2.Interval = 200;
			this.Go2.Tick += new System.EventHandler(this.moveit);
			// 
			// BallsMoving
			// 
			this.BallsMoving.Interval = 30;
			this.BallsMoving.Tick += new System.EventHandler(this.DoBalls);
			// 
			// Scatto
			// 
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Menu = this.mainMenu1;
			this.Text = "Scatto";
			this.Resize += new System.EventHandler(this.size);
		}
		#endregion
		#region The main entry point for the application
		/// <summary>
		/// Only one copy runs: if a window titled "Scatto" already exists, it is brought to the
		/// front and this copy returns.
		/// </summary>
		static void Main()
		{
            IntPtr hWnd = FindWindow(null, "Scatto");
            if (hWnd != IntPtr.Zero)
            {
                SetForegroundWindow(hWnd);
                return;
            }
			Application.Run(new Scatto());
		}
		#endregion

		private void SetFormFull ()
		{
			this.Menu = null;
			this.ControlBox = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.ClientSize = new Size(ScreenWidth, ScreenHeight);
		}

		/// <summary>
		/// Shows or hides the buttons of the main page; on the options and rules pages the menu
		/// button stays disabled, since those pages end through their own Ok and Cancel.
		/// </summary>
		void mainpagecontrols(bool showit)
		{
			exit.Enabled = showit;
			fMenu.Enabled = showit;
			if(showit)
			{
				if(page=="options" || page=="rules")
				fMenu.Enabled = false;
			}
			help.Enabled = showit;
			top.Enabled = showit;
			bottom.Enabled = showit;
			exit.Visible =showit;
			fMenu.Visible = showit;
			help.Visible = showit;
			top.Visible = showit;
			bottom.Visible = showit;
		}

		/// <summary>
		/// Empty so that no background is erased before OnPaint; DrawScreen covers the whole client
		/// area.
		/// </summary>
		protected override void OnPaintBackground (PaintEventArgs paintg)
		{
		}

		/// <summary>
		/// The first paint, while the form is not yet maximized, switches to full screen and shows
		/// the centered 160 by 160 splash for one second, blocking the UI thread. Later paints show
		/// or hide the main page controls by fullscreen and then draw the page.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if(this.WindowState!=FormWindowState.Maximized) // not full screen, show splash screen
			{
				this.Menu = null;
				this.ControlBox = false;
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.WindowState = FormWindowState.Maximized;
				this.ClientSize = new Size(ScreenWidth, ScreenHeight);
				Graphics graph = this.CreateGraphics();
				Image image = new Bitmap(asm.GetManifestResourceStream(asm.GetName().Name + ".welcome.jpg"));
				graph.DrawImage(image, new Rectangle((ScreenWidth-160)/2, (ScreenHeight-160)/2, 160, 160), 0, 0, 160, 160,  GraphicsUnit.Pixel, imageAttributes);
				graph.Dispose();
				Thread.Sleep(1000); // splash screen is on 1 second.
			}
			else // it is a full screen time to play, or look at the menu!
			{
				if(!fullscreen)
				{
					mainpagecontrols(true);
				}									
				else
				{
					mainpagecontrols(false);
				}
				DrawScreen(); // putting all images where they belong
			}
		}

		// this happens when the screen is resized
		void size(object sender, EventArgs e)
		{
			// to avoid making off shapes when menu bar or task shows up/away
			if(ScreenWidth!= System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width || ScreenHeight != System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height)
			{
				fMenuItems.Enabled = false;
				fMenuItems.Visible = false;
				fMenu.Enabled = true;
				fMenu.Visible = true;
				if(Go2.Enabled) Go2.Enabled = false;
				if(BallsMoving.Enabled) BallsMoving.Enabled = false;
				if(page == "options") setupcontrols(false);
				if(page == "class") classcontrols(false);
				if(page == "rules") rulescontrols(false);
				close.Enabled=false;
				close.Visible=false; 
				helpbox.Visible = false; 
				helpbox.Enabled = false;
				// oldscreensize keeps the mode from before, for code that compares old and new
				// modes.
				oldscreensize=screensize;
				setsize();
				page="";
				fullscreen=false;
				System.Windows.Forms.Cursor.Current = Cursors.Default;
				this.Refresh();
			}
		}

		/// <summary>
		/// Go2 tick, every 200 ms: lets the computer move on the game or master class page.
		/// </summary>
		void moveit(object sender, EventArgs e) // starts predicting a new move
		{
			if(page=="game")PickMoveMatch();
			if(page=="class")PickMoveClass();
		}

		/// <summary>
		/// Works over several ticks. The first tick snapshots the board and starts BestBall on a
		/// new thread; later ticks wait for its result, then set the chosen piece moving and
		/// remember the shot for shot_click.
		/// </summary>
		void PickMoveClass() // starts predicting a new move
		{
			if(!ballgo)
			{
				ballgo = true;
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
				copyballs(); // back up positions 
				ballid=-1;
				Thread theball = new Thread(new ThreadStart(BestBall));
				theball.Start();
				return;
			}
			else
			{
				if(pause)
				{
					System.Windows.Forms.Cursor.Current = Cursors.Default;
					return;
				}
				// −1 means the search is still running; −2 means this result was already launched.
				// The search thread restores the board after it posts its result, so the shot
				// waits until it has ended.
				if(ballid==-1 || ballid == -2 || thread)
				{
					return;
				}
				System.Windows.Forms.Cursor.Current = Cursors.Default;
				if(ballid>-1 && !pause)
				{
					BallsDirection[ballid] = balliddirection;
					BallsSpeed[ballid] = ballidspeed;
					// The path a piece may still run grows with the square of its speed, e.g.
					// speed 10 gives 300 pixels.
					BallsPath[ballid] = BallsSpeed[ballid]*BallsSpeed[ballid]*friction;
					classballid=ballid;
					classballdirection=balliddirection;
					ballid=-2;
					DoSteps();
				}
			}
		}
		
		void printit(string text)
		{
			Graphics graph = this.CreateGraphics();
			graph.FillRectangle(new SolidBrush(System.Drawing.Color.Black), new Rectangle(20, 15, 200, 30));
			graph.DrawString(text, font, new SolidBrush(textcolor), 20, 15);
			graph.Dispose();
		}

		/// <summary>
		/// Same two-phase handshake as PickMoveClass, but only on a computer side's turn and only
		/// while the game is not over. A negative ballid other than -1 or -2 means the search
		/// stopped or failed, and a message says no move was found.
		/// </summary>
		void PickMoveMatch() // starts predicting a new move
		{
			if(pause || status=="done")return;
			if(Player==1 && Player1 != "C" || Player==2 && Player2 != "C" || thread) return;
			if(!ballgo)
			{
				ballgo = true;
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
				copyballs(); // back up positions 
				ballid=-1;
				Thread theball = new Thread(new ThreadStart(BestBall));
				theball.Start();
				return;
			}
			else
			{
				if(pause)
				{
					System.Windows.Forms.Cursor.Current = Cursors.Default;
					return;
				}
				if(ballid==-1 || ballid == -2)
				{
					return;
				}
				if(ballid<0)
				{
					System.Windows.Forms.Cursor.Current = Cursors.Default;
					System.Windows.Forms.MessageBox.Show("No moves available! " + ballid.ToString(), MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
					return;
				}
				System.Windows.Forms.Cursor.Current = Cursors.Default;
				BallsDirection[ballid] = balliddirection;
				BallsSpeed[ballid] = ballidspeed;
				BallsPath[ballid] = BallsSpeed[ballid]*BallsSpeed[ballid]*friction;
				ballid=-2;
				DoSteps();
			}
		}

		/// <summary>
		/// Returns the balls-th smallest distance from piece b1 to a piece of the other side, using
		/// the snapshot. The distances are kept sorted as strings, and a distance equal to one
		/// already listed is not added again. Example: distances 50, 80 and 120 with balls = 2 give
		/// 80; with balls = 5 the largest, 120. With no opponent piece the index is -1 and
		/// ArrayList throws, which BestBall's catch handles.
		/// </summary>
		double getdistance(int b1, int balls)
		{
			ArrayList dist = new ArrayList();
			double a = 0;
			double b = 0;
			double c = 0;
			for(int b2=0; b2<ballstotal; b2++)
			{
				if(BallsStatusCopy[b2]==1 && b1 != b2 && BallsPlayerCopy[b2] != Player)
				{
					a = BallsLeftCopy[b2]-BallsLeftCopy[b1];
					b = BallsTopCopy[b2]-BallsTopCopy[b1];
					c = Math.Sqrt(b*b + a*a);
					for(int i=0; i<dist.Count; i++)
					{
						if(c < Convert.ToDouble((string)dist[i]))
						{
							dist.Insert(i, c.ToString());
							break;
						}
					}
					if(dist.IndexOf(c.ToString())==-1)
					dist.Add(c.ToString());
				}
			}
			if(dist.Count>=balls)
			{
				return Convert.ToDouble((string)dist[balls-1]);
			}
			else
			{
				return Convert.ToDouble((string)dist[dist.Count-1]);
			}
		}
		/// <summary>
		/// Chooses the computer's shot. For each own piece it lists shots at the nearer opponent
		/// pieces, straight at them and at angles offset to either side, skipping shots with a
		/// piece in the way. Each candidate is simulated from the snapshot, and the one leaving the
		/// most own pieces minus opponent pieces wins. A random aim error that shrinks with the
		/// level is then added, and the result is posted through ballid, ballidspeed and
		/// balliddirection.
		/// </summary>
		void BestBall() // calculates the best move for CPU
		{
			try
			{
				// thread stays true until one of the exit paths clears it; PickMoveMatch,
				// PickMoveClass and Quit wait on it.
				thread=true;
				ArrayList list = new ArrayList(); // all available moves
				int level=0; // level of the game, calculated - depth of CPU intelegence
				int tlevel=0; // fixed level of the game, Player1Level or Player2Level - depth of CPU intelegence
				int resultid=0;
                int bestscore = -100;	
				double bestphi=0;
				double bestdist=1000;
				int bestid=-5;
				int maxdepth=2; // how many balls we want to consider - nearest ones
				double maxdistance=maxspeed; // initial maximum distance to collide with target ball
				double balliddir=0;
				double mindistance=500;
				if(Player==1)
				{
					level=Player1Level;
				}
				else
				{
					level=Player2Level;
				}
				// The master class always plays at the top level and looks at the three nearest
				// opponent pieces.
				if(page=="class")
				{
					level=4;
					maxdepth=3;
				}
				tlevel=level;
				// At levels above 1 in match mode, while all twelve pieces are still on the board,
				// the search uses level 1 and only the nearest opponent piece.
				if(page=="game" && gamemode=="match" && tlevel>1)
				{
					int onboard=0;
					for(int i=0; i<ballstotal; i++)
					{
						if(BallsStatusCopy[i]==1)
						{
							onboard++;
						}
					}
					if(onboard>=ballstotal)
					{
						tlevel=1;
						maxdepth=1;
					}
				}
				for(int ball1=0; ball1 < ballstotal; ball1++)
				{
					if(BallsStatusCopy[ball1]==1 && BallsPlayerCopy[ball1]==Player)
					{
						// find the distance to the nearest 'maxdepth' ball
						
						mindistance = getdistance(ball1, maxdepth);
						
						for(int ball2=0; ball2 < ballstotal; ball2++)
						{
							if(BallsStatusCopy[ball2]==1 && ball1 != ball2 && BallsPlayerCopy[ball2] != Player)
							{
								// calculate the angle between targeted ball and ball we want to move
                                if (pause)
                                {
                                    ballid = -5;
                                    restoreballs();
			                        thread=false;
                                    return;
                                }
								double x = BallsLeftCopy[ball2]-BallsLeftCopy[ball1];
								double y = BallsTopCopy[ball2]-BallsTopCopy[ball1];
								double dist = Math.Sqrt(y*y + x*x);
								double phi = Math.Atan2(y, x);	
								// Half the angle the target piece covers seen from the shooter,
								// divided by tlevel+1. Example: dist 100 gives atan2(19,
								// sqrt(2500-361)) = about 0.39 rad, so at tlevel 2 each side
								// offset step is about 0.13 rad.
								double philevel=(Math.Abs(Math.Atan2(piece2, Math.Sqrt(dist*dist/4 - piece2*piece2))))/(tlevel+1); // this ups and downs depending on level
								// The first pair met is always listed and kept as fallback, even
								// when out of range or blocked, so the list is empty only when no
								// pair exists at all.
								if(list.Count==0)
								{
									list.Add(ball1.ToString() + ";" + phi.ToString() + ";" + dist.ToString());
									resultid=ball1;
									bestphi=phi;
									bestdist=dist;
								}
								if(dist <= mindistance)
								{
									// check obstacles
									if(!obstacle(ball1, ball2, phi, dist))
									{
										list.Add(ball1.ToString() + ";" + phi.ToString() + ";" + dist.ToString());
									}
									//check lower levels
									for(int nextlevel=-tlevel; nextlevel <= tlevel; nextlevel++)
									{
										if(nextlevel != 0)
										{
											double nextphi = phi + philevel*nextlevel;
											// Keeps the angle between -2pi and 2pi after adding
											// the offset.
											if(nextphi>2*Math.PI)
											nextphi = nextphi-2*Math.PI;
											if(nextphi<-2*Math.PI)
											nextphi = nextphi+2*Math.PI;
											//check obstacles
											if(!obstacle(ball1, ball2, nextphi, dist))
											{
												list.Add(ball1.ToString() + ";" + nextphi.ToString() + ";" + dist.ToString());
											}
										}
									}
								}
							}
						}
					}
				}
				if(list.Count>0)
				{
					for(int i=0; i<list.Count; i++)
					{
						if(pause)
						{
    						ballid=-5;
                            restoreballs();
			                thread=false;
                            return;
						}
						// Each trial starts again from the snapshot, so one simulated shot does
						// not carry into the next.
						restoreballs();
						string ticket = (string)list[i];
						int resultid0;
						double phi0, dist0;
						resultid0 = Convert.ToInt32(ticket.Substring(0, ticket.IndexOf(";")));
						phi0 = Convert.ToDouble(ticket.Substring(ticket.IndexOf(";")+1, ticket.LastIndexOf(";")-ticket.IndexOf(";")-1));
						dist0 = Convert.ToDouble(ticket.Substring(ticket.LastIndexOf(";")+1, ticket.Length-ticket.LastIndexOf(";")-1));
						BallsSpeed[resultid0] = maxspeed;
						BallsDirection[resultid0] = phi0;
						BallsPath[resultid0] = BallsSpeed[resultid0]*BallsSpeed[resultid0]*friction;
						if(page=="class")
						{
							// The master class steps with 0.2 and the match with 0.6 until DoStep
							// returns 0, with messages pumped between steps.
							while(DoStep(false, 0.2, 10) != 0)
							{
								Application.DoEvents();
							}
						}
						else while(DoStep(false, 0.6, 10) != 0)
						{
							Application.DoEvents();
						}
						int score=0;
						// Score
						for(int m=0; m<ballstotal; m++)
						{
							if(BallsStatus[m]==1)
							{
								if(BallsPlayer[m]==Player)
								{
									score++;
								}
								else
								{
									score--;
								}
							}
						}
						// Ties go to the shorter shot.
						if(score>bestscore || score==bestscore && dist0 < bestdist)
						{
							bestscore=score;
							balliddir=phi0;
							bestdist=dist0;
							bestid=resultid0;
						}
					}
				}
				else
				{
					// No pair was found: the first piece slot and angle 0 are used.
					bestid=resultid;
					maxdistance=maxspeed;
					balliddir=bestphi;
				}
				ballid=bestid;
				// The shot speed is always maxspeed; maxdistance never changes from it.
				ballidspeed = maxdistance;
				balliddirection = balliddir;
				// The largest aim error is the angle of one piece width at the chosen distance,
				// scaled by (4-level)/4, so level 4 aims exactly. Example: bestdist 100 gives
				// atan2(38,100) = about 0.36 rad, up to 0.18 rad at level 2.
				double aimerror = Math.Abs(Math.Atan2(piece, bestdist));
				aimerror = random.NextDouble()*aimerror*(4-level)/4;
				// The error is added with chance 0.6 and subtracted otherwise.
				if(random.NextDouble()*10>4)
				{
					balliddirection = balliddirection + aimerror;
				}
				else
				{
					balliddirection = balliddirection - aimerror;
				}
				if(balliddirection>Math.PI*2) balliddirection=balliddirection-Math.PI*2;
				if(balliddirection<-Math.PI*2) balliddirection=balliddirection+Math.PI*2;
				// The board is restored before thread is cleared, because the pickers wait on
				// thread before they launch the shot.
				restoreballs();
				thread=false;
			}
			catch
			{
				restoreballs();
				ballid=-6;
				thread=false; 
			}
		}

		/// <summary>
		/// Starts an animation: redraws the background with only the pieces at rest onto drawit2,
		/// then switches on BallsMoving, whose DoBalls ticks move the rest.
		/// </summary>
		void DoSteps()
		{
			drawit2.DrawImage(boardempty, 0, 0, new Rectangle (0, 0, ScreenWidth, ScreenHeight), GraphicsUnit.Pixel);
			// go, go , go
			for(int m=0; m<ballstotal; m++)
			{
				if(BallsStatus[m]==1 && BallsSpeed[m] == 0)
				{						
					drawit2.DrawImage(ballsimage, new Rectangle((int)BallsLeft[m], ScreenHeight-(int)BallsTop[m], piece, piece),BallsColor[m]*piece, 0, piece, piece, GraphicsUnit.Pixel, imageAttributes);
				}
			}
			BallsMoving.Enabled=true;
		}

		/// <summary>
		/// Pieces touch when their corners lie within piece+1 = 39 pixels; a hit counts only if one
		/// more step of both would bring them closer, so pieces already moving apart do not bounce
		/// twice.
		/// </summary>
		bool collide(int b1, int b2, double step)
        {
 			double x=BallsLeft[b1]-BallsLeft[b2];
			double y=BallsTop[b1]-BallsTop[b2];
			double dist0=Math.Sqrt(x*x + y*y);
			if(dist0<=piece+1)
			{
				x=(BallsLeft[b1]+step*BallsSpeed[b1]*Math.Cos(BallsDirection[b1]))-(BallsLeft[b2]+step*BallsSpeed[b2]*Math.Cos(BallsDirection[b2]));
				y=(BallsTop[b1]+step*BallsSpeed[b1]*Math.Sin(BallsDirection[b1]))-(BallsTop[b2]+step*BallsSpeed[b2]*Math.Sin(BallsDirection[b2]));
				double dist1=Math.Sqrt(x*x + y*y);
				if(dist1 >= dist0) return false;
				else return true;
			}
			return false;
        }

		/// <summary>
		/// Elastic hit of equal pieces: both velocities are split along the line between the
		/// centers (phi) and across it, the parts along the line are swapped and the parts across
		/// are kept. Example: a piece at speed 10 striking a resting piece head on stops, and the
		/// other leaves at speed 10. Paths are recomputed from the new speeds.
		/// </summary>
		void Collision(int b1, int b2)
		{
			double dx=BallsLeft[b1]-BallsLeft[b2];
			double dy=BallsTop[b1]-BallsTop[b2];
			double thetaspeedA=BallsDirection[b1];
			double thetaspeedB=BallsDirection[b2];
			double speedA=BallsSpeed[b1];
			double speedB=BallsSpeed[b2];
			double phi=Math.Atan2(dy, dx);
			double vel1=speedA*Math.Cos(thetaspeedA-phi);
			double vel2=speedA*Math.Sin(thetaspeedA-phi);
			double vel5=speedB*Math.Cos(thetaspeedB-phi);
			double vel6=speedB*Math.Sin(thetaspeedB-phi);
			double vel3=vel5;
			double vel4=vel1;
			double xvel1=Math.Cos(phi)*vel3 + Math.Cos(phi + Math.PI/2)*vel2;
			double yvel1=Math.Sin(phi)*vel3 + Math.Sin(phi + Math.PI/2)*vel2;
			double xvel2=Math.Cos(phi)*vel4 + Math.Cos(phi + Math.PI/2)*vel6;
			double yvel2=Math.Sin(phi)*vel4 + Math.Sin(phi + Math.PI/2)*vel6;
			BallsSpeed[b1] = Math.Sqrt(yvel1*yvel1 + xvel1*xvel1);
			BallsDirection[b1] = Math.Atan2(yvel1, xvel1);
			BallsPath[b1] = BallsSpeed[b1]*BallsSpeed[b1]*friction;
			BallsSpeed[b2] = Math.Sqrt(yvel2*yvel2 + xvel2*xvel2);
			BallsDirection[b2] = Math.Atan2(yvel2, xvel2);
			BallsPath[b2] = BallsSpeed[b2]*BallsSpeed[b2]*friction;
		}
			
		/// <summary>
		/// Opens the drop-down menu. The string has one character per item in the order used by
		/// fmenuitems_click; on the class and options pages the character of that page's own item
		/// is 0.
		/// </summary>
		void fmenu_click(object sender, EventArgs e)
		{
			string set="11111";
			if(page=="class")set="10111";
			if(page=="options")set="11101";
			fMenu.Enabled=false;
			help.Enabled=false;
			fMenuItems.ActiveItems=set;
			fMenuItems.Enabled=true;
			fMenuItems.Visible=true;
			fMenuItems.Refresh();
			help.Refresh();
			exit.Refresh();
			fMenu.Refresh();
		}


		void just_click(object sender, EventArgs e)
		{
			if(fMenuItems.Enabled==true)
			{
				MenuBack();
			}
		}

		/// <summary>
		/// Runs a menu item: stops the animation, closes the menu and the controls of the current
		/// page, saves the page in prepage, then opens the new game, master class, rules or
		/// settings, or quits.
		/// </summary>
		void fmenuitems_click(object sender, EventArgs e)
		{
			int itemid = fMenuItems.ItemId;
			if(itemid == -1) // separators
				return;
			// stop
			BallsMoving.Enabled = false;
			while(ballmove) Application.DoEvents();
			fMenuItems.Enabled=false;
			fMenuItems.Visible=false;
			fMenuItems.Refresh();
			// Hiding the menu paints the page being left, and the demo or a stopped move switches the
			// timer on again.
			BallsMoving.Enabled = false;
			if(page=="options")
			{
				setupcontrols(false);
			}
			if(page=="rules")
			{
				rulescontrols(false);
			}
			if(page=="class")
			{
				classcontrols(false);
			}
			prepage=page;
			switch (itemid) 
			{ 
				case 0:
					fMenu.Enabled = true;
					fMenu.Visible = true;
					fMenu.Refresh();
					page="game";
					status="new";
					newgame();
					break; 
				case 1:
					fMenu.Enabled = true;
					fMenu.Visible = true;
					fMenu.Refresh();
					page="class";
					status="go";
					masterclass();
					break;
				case 2: //rules
					page="rules";
					rules();
					break;
				case 3:
					page="options";
					options();
					break;
				case 4:
			        Quit();
					return; 
			} // switch
			exit.Enabled = true;
			exit.Refresh();
			help.Enabled = true;
			help.Refresh();
		}

		void rules()
		{
			rulescontrols(true);
			this.Refresh();
		}

		/// <summary>
		/// Loads the settings controls from the current values; Ok starts disabled, and setokbutton
		/// enables it once a control differs.
		/// </summary>
		void options()
		{
			player2rotate.Text = Player2Color.ToString();
			player1rotate.Text = Player1Color.ToString();
			// Both lists show the current levels, so that setokbutton finds no change on a human side.
			player1level.First=Player1Level;
			player2level.First = Player2Level;
			if(Player1=="H")
			{
				player1cpu.Check=false;
				player1human.Check=true;
			}
			else
			{
				player1cpu.Check=true;
				player1human.Check=false;
			}
			if(Player2=="H")
			{
				player2cpu.Check=false;
				player2human.Check=true;
			}
			else
			{
				player2cpu.Check=true;
				player2human.Check=false;
			}
			if(soundon)
				soundonoff.Check=true;
			else
				soundonoff.Check=false;
			if(gamemode=="match")
			{
				gamematch.Check=true;
				gamerandom.Check=false;
			}
			else
			{
				gamematch.Check=false;
				gamerandom.Check=true;
			}
			if(themeid==0)
			{
				theme0.Check=true;
				theme1.Check=false;
				theme2.Check=false;
			}
			else if(themeid==1)
			{
				theme0.Check=false;
				theme1.Check=true;
				theme2.Check=false;
			}
			else
			{
				theme0.Check=false;
				theme1.Check=false;
				theme2.Check=true;
			}
			this.Refresh();
			setupcontrols(true);
			ok.Enabled=false;
		}

		/// <summary>
		/// Enables Ok only when any control differs from the value in use, including sound, colors
		/// and levels.
		/// </summary>
		void setokbutton()
		{
			if(
			player1cpu.Check==true && Player1!="C" || 
			player2cpu.Check==true && Player2!="C" || 
			player1human.Check==true && Player1!="H" || 
			player2human.Check==true && Player2!="H" || 
			themeid==0 && theme0.Check==false || 
			themeid==1 && theme1.Check==false || 
			themeid==2 && theme2.Check==false || 
			gamemode=="match" && gamematch.Check==false || 
			gamemode=="random" && gamerandom.Check==false ||
			Convert.ToInt32(player2rotate.Text)!=Player2Color ||
			Convert.ToInt32(player1rotate.Text)!=Player1Color ||
			player1level.First != Player1Level ||
			player2level.First != Player2Level ||
			soundon!=soundonoff.Check
			// do some checks and toggle the OK button if something changed
			)
			{
				ok.Enabled=true;
				ok.Refresh();
			}
			else
			{
				ok.Enabled=false;
				ok.Refresh();
			}
		}

		void rulescontrols(bool show)
		{
			ok_rules.Visible = show;
			ok_rules.Enabled = show;
		}

		/// <summary>
		/// Shows or hides the settings controls together; a level list is shown only for a side set
		/// to CPU.
		/// </summary>
		void setupcontrols(bool show)
		{
			// controls are the same for each theme
			cancel.Visible = show;
			cancel.Enabled = show;
			ok.Visible = show;
			ok.Enabled = show;
			player1rotate.Enabled=show;
			player1rotate.Visible=show;
			player2rotate.Enabled=show;
			player2rotate.Visible=show;
			gamematch.Enabled = show;
			gamematch.Visible = show;
			gamemodes.Enabled = show;
			gamemodes.Visible = show;
			gamerandom.Enabled = show;
			gamerandom.Visible = show;
			themes.Enabled = show;
			themes.Visible = show;
			theme0.Visible = show;
			theme1.Visible = show;
			theme2.Visible = show;
			theme0.Enabled = show;
			theme1.Enabled = show;
			theme2.Enabled = show;
			soundonoff.Enabled = show;
			soundonoff.Visible = show;
			player1cpu.Visible = show;
			player1cpu.Enabled = show;
			player2cpu.Visible = show;
			player2cpu.Enabled = show;
			player1human.Visible = show;
			player1human.Enabled = show;
			player2human.Visible = show;
			player2human.Enabled = show;
			if(show)
			{
				if(Player1=="H")
				{
					player1level.Enabled = false;
					player1level.Visible = false;
				}
				else
				{
					player1level.Enabled = true;
					player1level.Visible = true;
				}
				if(Player2=="H")
				{
					player2level.Enabled = false;
					player2level.Visible = false;
				}
				else
				{
					player2level.Enabled = true;
					player2level.Visible = true;
				}
			}
			else
			{
				player1level.Enabled = false;
				player1level.Visible = false;
				player2level.Enabled = false;
				player2level.Visible = false;
			}
		}

		/// <summary>
		/// Opens the master class with player 1 to move: a new random position is made, the Go2
		/// timer is stopped and the undo, replay and new position buttons are shown.
		/// </summary>
		void masterclass()
		{
			Rectangle player1 = new Rectangle(4, topborder + 4, ScreenWidth-8-piece, ScreenHeight/2-8-topborder-piece);
			Rectangle player2 = new Rectangle(4, ScreenHeight/2 + 4, ScreenWidth-8-piece, ScreenHeight/2 - 8 - topborder-piece);
			if(screensize!=0)
			{
				player1 = new Rectangle(4, topborder + 4, ScreenWidth/2-8-piece, ScreenHeight-8-topborder*2-piece);
				player2 = new Rectangle(ScreenWidth/2 + 4, topborder + 4, ScreenWidth/2-8-piece, ScreenHeight-8-topborder*2 - piece);
			}
			Player=1;
			mcposition(player2, player1);
			page="class";
			status="go";
			ballgo=false;
			// A game leaves Go2 running, which would play the computer's move at once.
			Go2.Enabled = false;
			classcontrols(true);
			this.Refresh();
		}

		void classcontrols(bool show)
		{
			back.Enabled = show;
			back.Visible = show;
			forth.Enabled = show;
			forth.Visible = show;
			shot.Enabled = show;
			shot.Visible = show;
		}

		/// <summary>
		/// True when two pieces' corners are within piece+2 = 40 pixels, the spacing needed for
		/// random layouts.
		/// </summary>
		bool intersect(int b1, int b2)
		{
 			double x=BallsLeft[b1]-BallsLeft[b2];
			double y=BallsTop[b1]-BallsTop[b2];
			double dist0=Math.Sqrt(x*x + y*y);
			if(dist0<=piece+2)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Places six pieces of player 2 at random in the first rectangle and one piece of player 1
		/// in the second. Overlapping pieces of player 2 are drawn again until no pair is within 40
		/// pixels.
		/// </summary>
		void mcposition(Rectangle player1, Rectangle player2)
		{
			bool success = false;
			for(int i=0; i<ballstotal; i++)
			{
				BallsStatus[i]=0;
				BallsSpeed[i]=0;
			}
			for(int i=0; i < 7; i++)
			{
				BallsColor[i]=Player2Color;
				BallsDirection[i]=0;
				BallsSpeed[i] = 0;
				BallsPath[i] = 0;
				BallsStatus[i] = 1;
                BallsPlayer[i] = 2;
				BallsTop[i] =  ScreenHeight - player2.Top-random.NextDouble()*player2.Height;
				BallsLeft[i] = player2.Left+random.NextDouble()*player2.Width;
			}
			// Slot 6 was filled as player 2 by the loop above and is made player 1's single piece
			// here.
			BallsColor[6]=Player1Color;
            BallsPlayer[6] = 1;
			BallsTop[6] =  ScreenHeight - player1.Top-random.NextDouble()*player1.Height;
			BallsLeft[6] = player1.Left+random.NextDouble()*player1.Width;
			do
			{
				for(int i=0;i<6;i++)
				{
					// -1 marks a piece sent back for a new random place in the previous pass.
					if(BallsTop[i]==-1 )
					{
						BallsTop[i] =  ScreenHeight - player2.Top-random.NextDouble()*player2.Height;
						BallsLeft[i] = player2.Left+random.NextDouble()*player2.Width;
					}
				}
				success=true;
				for(int i=0;i<6;i++)
				{
					for(int j=i+1;j<6;j++)
					{
						if(intersect(i, j))
						{
							BallsTop[i]=-1;
							BallsLeft[i]=-1;
							success=false;
						}
					}
				}
			} while(success==false);

			copyballs();
			forth.Enabled = true;
			forth.Refresh(); 
			back.Enabled = true;
			back.Refresh();
			shot.Enabled = true;
			shot.Invalidate();
			status = "go";
			classballid=-1;
			this.Refresh();
		}

		/// <summary>
		/// These four compare a coordinate with its value after one step of step*speed along the
		/// direction; since the vertical axis grows upward, MoveUp means a positive sine.
		/// </summary>
		bool MoveLeft(int b, double step)
		{
			if(BallsLeft[b] > BallsLeft[b]+step*BallsSpeed[b]*Math.Cos(BallsDirection[b]))
				return true;
			else 
				return false;
		}
		bool MoveRight(int b, double step)
		{
			if(BallsLeft[b] < BallsLeft[b]+step*BallsSpeed[b]*Math.Cos(BallsDirection[b]))
				return true;
			else 
				return false;
		}
		bool MoveUp(int b, double step)
		{
			if(BallsTop[b] < BallsTop[b]+step*BallsSpeed[b]*Math.Sin(BallsDirection[b]))
				return true;
			else 
				return false;
		}
		bool MoveDown(int b, double step)
		{
			if(BallsTop[b] > BallsTop[b]+step*BallsSpeed[b]*Math.Sin(BallsDirection[b]))
				return true;
			else 
				return false;
		}
		
		/// <summary>
		/// BallsMoving tick, every 30 ms. The demo page moves the demo pieces. On the class and
		/// game pages DoStep advances the pieces, and once it returns 0 the turn is settled: in the
		/// class the buttons come back; in a game the pieces left are counted to change turns, end
		/// a round or end the match.
		/// </summary>
		void DoBalls(object sender, EventArgs e)
		{
			if(page!="balls")
			{
				if(page=="class")
				{
					if(DoStep(true, 0.1, 10)==0)
					{
						status = "done";
						Go2.Enabled = false;
						BallsMoving.Enabled = false;
						ballgo = false;
						forth.Enabled = true;
						forth.Refresh(); 
						back.Enabled = true;
						back.Refresh();
						shot.Enabled = true;
						shot.Refresh();
						help.Enabled = true;
						help.Refresh();
					}
				}
				else if(page=="game")
				{
					if(DoStep(true, 0.1, 10)==0) 
					{
						BallsMoving.Enabled = false;
						// The position after the shot becomes the snapshot that the next search
						// and back_click use.
						copyballs();
						int player1balls=0;
						int player2balls=0;
						for(int i=0; i<ballstotal; i++)
						{
							if(BallsStatus[i]==1) 
							{
								if(BallsPlayer[i]==1)
									player1balls++;
								else
									player2balls++;
							}
						}
						if(player1balls==0 || player2balls==0)
						{
							if(gamemode=="match")
							{
								// Both sides empty: the turn passes and the round starts again
								// from the same rows.
								if(player1balls==0 && player2balls==0) // who's next?
								{
									if(Player==1) Player=2; else Player=1;
									matchposition();
									this.Refresh();
									ballgo = false;
									return;
								}
								else if(player1balls==0) 
								{
									// The side that won the round moves first in the next.
									Player=2;
									if(Player1=="H")
									{
										if(screensize!=2)
										{	
											// A won round moves the winner's row one step toward
											// the loser's side; when it reaches the far edge (0 or
											// topline) the match is won. If the rows meet, the
											// loser's row is pushed one step back.
											if((player2line=player2line-1)==0)
											{
												status ="done";
												winner(2);
												fullscreen = false;
												this.Refresh();
												ballgo = false;
												return;
											}
											else
											{
												if(player2line == player1line) player1line--;
											}
										}
										else
										{	
											if((player2line=player2line+1)>=topline)
											{
												status ="done";
												winner(2);
												fullscreen = false;
												this.Refresh();
												ballgo = false;
												return;
											}
											else
											{
												if(player2line == player1line) player1line++;
											}
										}
									}
									else
									{
										if(screensize!=2)
										{	
											if((player2line=player2line+1)>=topline)
											{
												status ="done";
												winner(2);
												fullscreen = false;
												this.Refresh();
												ballgo = false;
												return;
											}
											else
											{
												if(player2line == player1line) player1line++;
											}
										}
										else
										{	
											if((player2line=player2line-1)<=0)
											{
												status ="done";
												winner(2);
												fullscreen = false;
												this.Refresh();
												ballgo = false;
												return;
											}
											else
											{
												if(player2line == player1line) player1line--;
											}
										}
									}
									matchposition();
									this.Refresh();
									ballgo = false;
									return;
								}
								else if(player2balls==0)
								{
									Player=1;
									if(Player1=="H")
									{
										if(screensize!=2)
										{	
											// Example: human player 1 starting on row 0 with
											// topline 7 wins the match on the seventh round won,
											// when the row reaches 7.
											if((player1line=player1line+1)>=topline)
											{
												status ="done";
												winner(1);
												fullscreen = false;
												this.Refresh();
												ballgo = false;
												return;
											}
											else
											{
												if(player2line == player1line) player2line++;
											}
										}
										else
										{	
											if((player1line=player1line-1)<=0)
											{
												status ="done";
												winner(1);
												fullscreen = false;
												this.Refresh();
												ballgo = false;
												return;
											}
											else
											{
												if(player2line == player1line) player2line--;
											}
										}
									}
									else
									{
										if(screensize!=2)
										{	
											if((player1line=player1line-1)<=0)
											{
												status ="done";
												winner(1);
												fullscreen = false;
												this.Refresh();
												ballgo = false;
												return;
											}
											else
											{
												if(player2line == player1line) player2line--;
											}
										}
										else
										{	
											if((player1line=player1line+1)>=topline)
											{
												status ="done";
												winner(1);
												fullscreen = false;
												this.Refresh();
												ballgo = false;
												return;
											}
											else
											{
												if(player2line == player1line) player2line++;
											}
										}
									}
									matchposition();
									this.Refresh();
									ballgo = false;
									return;
								}
							}
							// Random mode: the round winner gains a point, the score is shown and
							// a new random layout is drawn.
							if(gamemode!="match")
							{
								if(player1balls==0 && player2balls==0) // who's next?
								{
									if(Player==1) Player=2; else Player=1;
									Score();
									position("");
									this.Refresh();
									ballgo = false;
									return;
								}
								else if(player1balls==0) 
								{
									Player2Score++;
									Player=2;
								}
								else if(player2balls==0)
								{
									Player1Score++;
									Player=1;
								}
								Score();
								position("");
								this.Refresh();
								ballgo = false;
								return;
							}

						}
						// No side was emptied, so the turn passes to the other side.
						if(Player==1) Player=2; else Player=1;
						ballgo = false;
					}
				}
			}
			else
			{
				DoStepBouncing();
			}
		}

		/// <summary>
		/// Smallest integer speed from 3 up whose sum of speed squared times friction exceeds the
		/// distance. Example: distance 100 gives 27, 75, 150, so 5; beyond the range maxspeed is
		/// returned.
		/// </summary>
		double initspeed(double distance)
		{
			double dist=0;
			for(double i=3; i<= maxspeed; i++)
			{
				dist=dist+i*i*friction;
				if(dist>distance) return i;
			}
			return maxspeed;
		}
		
		/// <summary>
		/// True when another piece on the snapshot lies in the way of a shot from b1 at angle phi:
		/// it must be nearer than the target, less than 90 degrees off the shot line and within
		/// piece pixels of it. Example: a piece 60 pixels away and 20 degrees off lies 60*sin(0.35)
		/// = about 20.5 from the line, so it blocks.
		/// </summary>
		bool obstacle(int b1, int b2, double phi, double distance)
		{
			double x=0;
			double y=0;
			double dist1=0;
			double phi1=0;
			for(int i=0; i<ballstotal; i++)
			{
				if(BallsStatusCopy[i]==1 && i != b1 && i != b2)
				{					
					x = BallsLeftCopy[i]-BallsLeftCopy[b1];
					y = BallsTopCopy[i]-BallsTopCopy[b1];
					dist1 = Math.Sqrt(y*y + x*x);
					if(dist1 < distance)
					{
						phi1 = Math.Abs(Math.Atan2(y, x) - phi);
						// Folds the angle difference into 0 to pi, so 350 degrees counts as 10.
						if(phi1>Math.PI)
							phi1 = 2*Math.PI - phi1;
						if(phi1 >= Math.PI/2)
							continue;
						if(dist1*Math.Sin(phi1)<=piece)
							return true;
					}
				}
			}
			return false;
		}
 
		/// <summary>
		/// Takes the snapshot of all eight piece arrays; restoreballs copies them back in the same
		/// order.
		/// </summary>
		void copyballs()
		{
			Array.Copy(BallsDirection, 0, BallsDirectionCopy, 0, ballstotal);
			Array.Copy(BallsColor, 0,  BallsColorCopy, 0, ballstotal);
			Array.Copy(BallsSpeed, 0, BallsSpeedCopy, 0, ballstotal);
			Array.Copy(BallsPath, 0, BallsPathCopy, 0, ballstotal);
			Array.Copy(BallsTop, 0, BallsTopCopy, 0, ballstotal);
			Array.Copy(BallsLeft, 0, BallsLeftCopy, 0, ballstotal);
			Array.Copy(BallsPlayer, 0, BallsPlayerCopy, 0, ballstotal);
			Array.Copy(BallsStatus, 0, BallsStatusCopy, 0, ballstotal);
		}

		void restoreballs()
		{
			Array.Copy(BallsDirectionCopy, 0, BallsDirection, 0, ballstotal);
			Array.Copy(BallsColorCopy, 0,  BallsColor, 0, ballstotal);
			Array.Copy(BallsSpeedCopy, 0, BallsSpeed, 0, ballstotal);
			Array.Copy(BallsPathCopy, 0, BallsPath, 0, ballstotal);
			Array.Copy(BallsTopCopy, 0, BallsTop, 0, ballstotal);
			Array.Copy(BallsLeftCopy, 0, BallsLeft, 0, ballstotal);
			Array.Copy(BallsPlayerCopy, 0, BallsPlayer, 0, ballstotal);
			Array.Copy(BallsStatusCopy, 0, BallsStatus, 0, ballstotal);
		}

		/// <summary>
		/// A level list raises Resize when it opens or closes, so the Ok button is checked again.
		/// </summary>
		void resize_click(object sender, System.EventArgs e)
		{
			setokbutton();
		}
		/// <summary>
		/// When the other level list is open, a click only closes it.
		/// </summary>
		void player1level_click(object sender, System.EventArgs e)
		{
			if(player2level.Height>22)
			{
				player2level.Height=22;
				player2level.Invalidate();
			}
			else
				setokbutton();
		}

		void player2level_click(object sender, System.EventArgs e)
		{
			if(player1level.Height>22)
			{
				player1level.Height=22;
				player1level.Invalidate();
			}
			else
				setokbutton();
		}

		void gamematch_click(object sender, System.EventArgs e)
		{
			if(player1level.Height>22)
			{
				player1level.Height=22;
				player1level.Invalidate();
			}
			if(player2level.Height>22)
			{
				player2level.Height=22;
				player2level.Invalidate();
			}
			gamerandom.Check=false;
			setokbutton();
		}
		void gamerandom_click(object sender, System.EventArgs e)
		{
			gamematch.Check=false;
			setokbutton();
		}
		void theme0_click(object sender, System.EventArgs e)
		{
			if(player1level.Height>22)
			{
				player1level.Height=22;
				player1level.Invalidate();
			}
			if(player2level.Height>22)
			{
				player2level.Height=22;
				player2level.Invalidate();
			}
			theme1.Check=false;
			theme2.Check=false;
			setokbutton();
		}
		void theme1_click(object sender, System.EventArgs e)
		{
			if(player1level.Height>22)
			{
				player1level.Height=22;
				player1level.Invalidate();
			}
			if(player2level.Height>22)
			{
				player2level.Height=22;
				player2level.Invalidate();
			}
			theme0.Check=false;
			theme2.Check=false;
			setokbutton();
		}
		void theme2_click(object sender, System.EventArgs e)
		{
			if(player1level.Height>22)
			{
				player1level.Height=22;
				player1level.Invalidate();
			}
			if(player2level.Height>22)
			{
				player2level.Height=22;
				player2level.Invalidate();
			}
			theme0.Check=false;
			theme1.Check=false;
			setokbutton();
		}

		/// <summary>
		/// Moves player 1's color to the next index, skipping player 2's color and wrapping at
		/// colors. Example: color 19 with player 2 on 0 becomes 20, wraps to 0, skips 0 and ends at
		/// 1. The preview is drawn straight to the screen.
		/// </summary>
		void player1rotate_click(object sender, System.EventArgs e)
		{
			if(player1level.Height>22)
			{
				player1level.Height=22;
				player1level.Invalidate();
			}
			if(player2level.Height>22)
			{
				player2level.Height=22;
				player2level.Invalidate();
			}
			int col = Convert.ToInt32(player1rotate.Text);
			col++;
			while(Convert.ToInt32(player2rotate.Text)==col || col>=colors)
			{
				col++;
				if(col>=colors)
				col=0;
			}
			player1rotate.Text=col.ToString();
			showit.DrawImage(ballsimage, new Rectangle(ScreenWidth/2-3-piece, player1rotate.Top-8, piece, piece), Convert.ToInt32(player1rotate.Text)*piece, 0, piece, piece, GraphicsUnit.Pixel, imageAttributes);
			setokbutton();
		}
		void player2rotate_click(object sender, System.EventArgs e)
		{
			if(player1level.Height>22)
			{
				player1level.Height=22;
				player1level.Invalidate();
			}
			if(player2level.Height>22)
			{
				player2level.Height=22;
				player2level.Invalidate();
			}
			int col = Convert.ToInt32(player2rotate.Text);
			col++;
			while(col==Convert.ToInt32(player1rotate.Text) || col>=colors)
			{
				col++;
				if(col>=colors)
				col=0;
			}
			player2rotate.Text=col.ToString();
			showit.DrawImage(ballsimage, new Rectangle(ScreenWidth/2+3, player1rotate.Top-8, piece, piece), Convert.ToInt32(player2rotate.Text)*piece, 0, piece, piece, GraphicsUnit.Pixel, imageAttributes);
			setokbutton();
		}

		/// <summary>
		/// Places six pieces at random in a 120-pixel band along the bottom, or along the left edge
		/// in landscape, until no two are within 40 pixels. On a 240 by 320 screen the band is (4,
		/// 204, 194, 74).
		/// </summary>
		void randomposition()
		{
			bool success=false;
			Rectangle player1 = new Rectangle(4, ScreenHeight-120+4, ScreenWidth-8-piece, 112-piece);
			if(screensize==2)
			{
				player1 = new Rectangle(4, 4, 112-piece, ScreenHeight-8-piece);
			}
			for(int i=0; i < 6; i++)
			{
				BallsDirection[i]=0;
				BallsSpeed[i] = 0;
				BallsPath[i] = 0;
				BallsStatus[i] = 1;
				BallsTop[i] =  ScreenHeight - player1.Top-random.NextDouble()*player1.Height;
				BallsLeft[i] = player1.Left+random.NextDouble()*player1.Width;
				// In landscape these pieces go to the opposite side than in portrait, matching the
				// swap in position().
				if(screensize==2)
				{
					if(Player1 == "H")
					{
						BallsColor[i] = Player2Color;
						BallsPlayer[i] = 2;
					}
					else
					{
						BallsColor[i] = Player1Color;
						BallsPlayer[i] = 1;
					}
				}
				else
				{
					if(Player1 == "H")
					{
						BallsColor[i] = Player1Color;
						BallsPlayer[i] = 1;
					}
					else
					{
						BallsColor[i] = Player2Color;
						BallsPlayer[i] = 2;
					}
				}
			}
			do
			{
				for(int i=0;i<6;i++)
				{
					if(BallsTop[i]==-1 )
					{
						BallsTop[i] =  ScreenHeight - player1.Top-random.NextDouble()*player1.Height;
						BallsLeft[i] = player1.Left+random.NextDouble()*player1.Width;
					}
				}
				success=true;
				for(int i=0;i<6;i++)
				{
					for(int j=i+1;j<6;j++)
					{
						if(intersect(i, j))
						{
							BallsTop[i]=-1;
							BallsLeft[i]=-1;
							success=false;
						}
					}
				}
			} while(success==false);
		}

		/// <summary>
		/// Reads the nine settings lines in the order SaveDefault writes them. A missing file, a
		/// missing line or a bad value writes and uses the defaults.
		/// </summary>
		void ReadSetup()
		{
			ArrayList readin = new ArrayList();
			string line="";
			// loading file
			if(File.Exists(INIPath + inifile))
			{ 
				try
				{
					StreamReader sr = File.OpenText(INIPath + inifile);
					while ((line = sr.ReadLine()) != null) 
					{ 
						readin.Add(line); 
					} 
					sr.Close();
					Player1 = (string)readin[0];
					Player2 = (string)readin[1];
					Player1Color = Convert.ToInt32((string)readin[2]);
					Player2Color = Convert.ToInt32((string)readin[3]);
					Player1Level = Convert.ToInt32((string)readin[4]);
					Player2Level = Convert.ToInt32((string)readin[5]);
					themeid = Convert.ToInt32((string)readin[6]);
					gamemode = (string)readin[7];
					soundon = Convert.ToBoolean((string)readin[8]);
				}
				catch
				{
					SaveDefault("Yes");
				}

			} // loading file
			else
			{
				SaveDefault("Yes");
			}
		} // ReadSetup

		/// <summary>
		/// With "Yes" the defaults are set first; any other value writes the current settings. A
		/// write failure only shows a message.
		/// </summary>
		void SaveDefault(string doit)
		{
			if(doit=="Yes")
			{
				Player1 = "H";
				Player2 = "C";
				Player2Color = 5;
				Player1Color = 1;
				Player2Level = 0;
				Player1Level = 3;
				positionid =0;
				themeid = 1;
				gamemode="match";
				soundon=true;
			}
			try
			{
				StreamWriter sr = File.CreateText(INIPath + inifile);
				sr.WriteLine(Player1);
				sr.WriteLine(Player2);
				sr.WriteLine(Player1Color.ToString());
				sr.WriteLine(Player2Color.ToString());
				sr.WriteLine(Player1Level.ToString());
				sr.WriteLine(Player2Level.ToString());
				sr.WriteLine(themeid.ToString());
				sr.WriteLine(gamemode);
				sr.WriteLine(soundon.ToString());
				sr.Close();
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("Cannot save settings!", MessageBoxCaption);	
			}
		}

		/// <summary>
		/// Shows "'s move" with player 1's color at the center for 1.5 seconds, blocking the UI
		/// thread, then repaints that area from boardOff.
		/// </summary>
		void yourmove()
		{
			Bitmap messagetop = new Bitmap(120, 60);
			Graphics graph = Graphics.FromImage(messagetop);
			graph.DrawImage(messageimage, 0, 0);
			graph.DrawImage(ballsimage, new Rectangle(16, 11, piece, piece), Player1Color*piece, 0, piece, piece, GraphicsUnit.Pixel, imageAttributes);
			SolidBrush brush = new SolidBrush(textcolor);
			graph.DrawString("'s move", font, brush, 56, 23);
			graph.Dispose();
			brush.Dispose();
			showit.DrawImage(messagetop, ScreenWidth/2-60, ScreenHeight/2-30);
			messagetop.Dispose();
			Thread.Sleep(1500);
			showit.DrawImage(boardOff, ScreenWidth/2-60, ScreenHeight/2-30, new Rectangle(ScreenWidth/2-60, ScreenHeight/2-30, 120, 60), GraphicsUnit.Pixel);
		}
		/// <summary>
		/// Same notice as yourmove for the winner of the match, in the winner's color.
		/// </summary>
		void winner(int player)
		{
			Bitmap messagetop = new Bitmap(120, 60);
			Graphics graph = Graphics.FromImage(messagetop);
			graph.DrawImage(messageimage, 0, 0);
			if(player == 1)
			{
				graph.DrawImage(ballsimage, new Rectangle(16, 11, piece, piece), Player1Color*piece, 0, piece, piece, GraphicsUnit.Pixel, imageAttributes);
			}
			else
			{
				graph.DrawImage(ballsimage, new Rectangle(16, 11, piece, piece), Player2Color*piece, 0, piece, piece, GraphicsUnit.Pixel, imageAttributes);
			}
			SolidBrush brush = new SolidBrush(textcolor);
			graph.DrawString(" Won", font, brush, 56, 23);
			graph.Dispose();
			brush.Dispose();
			showit.DrawImage(messagetop, ScreenWidth/2-60, ScreenHeight/2-30);
			messagetop.Dispose();
			Thread.Sleep(1500);
			showit.DrawImage(boardOff, ScreenWidth/2-60, ScreenHeight/2-30, new Rectangle(ScreenWidth/2-60, ScreenHeight/2-30, 120, 60), GraphicsUnit.Pixel);
		}
		/// <summary>
		/// Shows both colors and round scores for 1.5 seconds; it does not clear the notice, since
		/// the caller repaints right after.
		/// </summary>
		void Score()
		{
			Bitmap messagetop = new Bitmap(120, 60);
			Graphics graph = Graphics.FromImage(messagetop);
			graph.DrawImage(messageimage, 0, 0);
			graph.DrawImage(ballsimage, new Rectangle(16, 11, piece, piece), Player1Color*piece, 0, piece, piece, GraphicsUnit.Pixel, imageAttributes);
			graph.DrawImage(ballsimage, new Rectangle(66, 11, piece, piece), Player2Color*piece, 0, piece, piece, GraphicsUnit.Pixel, imageAttributes);
			graph.DrawString(Player1Score.ToString(), font, Brushes.White, 28, 31);
			graph.DrawString(Player2Score.ToString(), font, Brushes.White, 78, 31);
			graph.Dispose();
			showit.DrawImage(messagetop, ScreenWidth/2-60, ScreenHeight/2-30);
			messagetop.Dispose();
			Thread.Sleep(1500);
		}
		
		/// <summary>
		/// Shows centered text next to player 1's chosen color for one second, at the screen center
		/// when left is -1, then repaints the form.
		/// </summary>
		void Message(string text, int left, int top)
		{
			Bitmap messagetop = new Bitmap(120, 60);
			Graphics graph = Graphics.FromImage(messagetop);
			graph.DrawImage(messageimage, 0, 0);
			graph.DrawImage(ballsimage, new Rectangle(6, 6, piece, piece), Convert.ToInt32(player1rotate.Text)*piece, 0, piece, piece, GraphicsUnit.Pixel, imageAttributes);
			SizeF tsize = graph.MeasureString(text, font);
			graph.DrawString(text, font, new SolidBrush(textcolor), 60-tsize.Width/2, 30-tsize.Height/2);
			graph.Dispose();
			if(left==-1)
			showit.DrawImage(messagetop, ScreenWidth/2-60, ScreenHeight/2-30);
			else
			showit.DrawImage(messagetop, left, top);
			Thread.Sleep(1000);
			this.Refresh();
		}
	} // end Scatto class
}
