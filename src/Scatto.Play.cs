using System;
using System.Drawing;
using System.Windows.Forms;

namespace Scatto
{
	public partial class Scatto
	{
		/// <summary>
		/// Runs steps sub-steps of step time units: colliding pairs bounce, each moving piece goes
		/// step × speed along its direction, its path shrinks by the distance gone and its speed
		/// follows, speed = √(path / friction), so a piece launched at speed v slides v² × friction.
		/// A piece whose centre leaves the screen is knocked off. animate puts the frame on the
		/// screen. Returns how many pieces still move.
		/// </summary>
		int DoStep(bool animate, double step, int steps)
		{
			ballmove = true;
			bool changed = false;
			int moving = 0;
			for(int s=0; s<steps; s++)
			{
				for(int i=0; i<ballstotal; i++)
				{
					for(int j=i+1; j<ballstotal; j++)
					{
						if(BallsStatus[i]==1 && BallsStatus[j]==1 && collide(i, j, step))
						{
							Collision(i, j);
							changed = true;
							if(animate && soundon)
								WCE_PlaySoundBytes(m_soundBytes, IntPtr.Zero, (int)(Flags.SND_ASYNC | Flags.SND_MEMORY));
						}
					}
				}
				for(int i=0; i<ballstotal; i++)
				{
					if(BallsStatus[i]==1 && BallsSpeed[i]>0)
					{
						double distance = Math.Min(step*BallsSpeed[i], BallsPath[i]);
						BallsLeft[i] += distance*Math.Cos(BallsDirection[i]);
						BallsTop[i] += distance*Math.Sin(BallsDirection[i]);
						BallsPath[i] -= distance;
						BallsSpeed[i] = Math.Sqrt(BallsPath[i]/friction);
						if(BallsLeft[i]+piece2<0 || BallsLeft[i]+piece2>ScreenWidth || BallsTop[i]-piece2<0 || BallsTop[i]-piece2>ScreenHeight)
						{
							BallsStatus[i] = 0;
							BallsSpeed[i] = 0;
							BallsPath[i] = 0;
						}
						if(BallsSpeed[i]==0) changed = true;
					}
				}
			}
			for(int i=0; i<ballstotal; i++)
			{
				if(BallsStatus[i]==1 && BallsSpeed[i]>0) moving++;
			}
			if(animate)
			{
				// Pieces that stopped or were set moving change the resting board of DoSteps.
				if(changed) DoSteps();
				drawit.DrawImage(boardOff2, 0, 0);
				for(int i=0; i<ballstotal; i++)
				{
					if(BallsStatus[i]==1 && BallsSpeed[i]>0)
					{
						drawit.DrawImage(ballsimage, new Rectangle((int)BallsLeft[i], ScreenHeight-(int)BallsTop[i], piece, piece),BallsColor[i]*piece, 0, piece, piece, GraphicsUnit.Pixel, imageAttributes);
					}
				}
				showit.DrawImage(boardOff, 0, 0);
			}
			ballmove = false;
			return moving;
		}

		/// <summary>
		/// One tick of the start page's demo: no friction, the pieces bounce off each other and off
		/// the screen's edges.
		/// </summary>
		void DoStepBouncing()
		{
			for(int i=0; i<ballstotal; i++)
			{
				for(int j=i+1; j<ballstotal; j++)
				{
					if(BallsStatus[i]==1 && BallsStatus[j]==1 && collide(i, j, 1))
						Collision(i, j);
				}
			}
			for(int i=0; i<ballstotal; i++)
			{
				if(BallsStatus[i]==1)
				{
					if(BallsLeft[i]<=0 && MoveLeft(i, 1) || BallsLeft[i]>=ScreenWidth-piece && MoveRight(i, 1))
						BallsDirection[i] = Math.PI-BallsDirection[i];
					if(BallsTop[i]>=ScreenHeight && MoveUp(i, 1) || BallsTop[i]<=piece && MoveDown(i, 1))
						BallsDirection[i] = -BallsDirection[i];
					BallsLeft[i] += BallsSpeed[i]*Math.Cos(BallsDirection[i]);
					BallsTop[i] += BallsSpeed[i]*Math.Sin(BallsDirection[i]);
				}
			}
			DrawScreen();
		}

		/// <summary>
		/// A tap on a piece of the side to move shoots it from the touched point through its centre;
		/// on the game page a tap that shoots nothing shows or hides the bars and the menu.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if(page=="game" && (Player==1 && Player1=="H" || Player==2 && Player2=="H") && status!="done" && !ballgo && shootat(e.X, e.Y, Player))
				return;
			if(page=="class" && status=="go" && !ballgo && shootat(e.X, e.Y, 1))
			{
				forth.Enabled = false;
				forth.Refresh();
				back.Enabled = false;
				back.Refresh();
				shot.Enabled = false;
				shot.Refresh();
				help.Enabled = false;
				help.Refresh();
				return;
			}
			if(page=="game")
			{
				fullscreen = !fullscreen;
				this.Refresh();
			}
		}

		bool shootat(int x, int y, int player)
		{
			for(int i=0; i<ballstotal; i++)
			{
				double dx = BallsLeft[i]+piece2-x;
				double dy = y-(ScreenHeight-BallsTop[i]+piece2);
				if(BallsStatus[i]==1 && BallsPlayer[i]==player && Math.Sqrt(dx*dx + dy*dy)<=piece2)
				{
					BallsDirection[i] = Math.Atan2(dy, dx);
					BallsSpeed[i] = maxspeed;
					BallsPath[i] = BallsSpeed[i]*BallsSpeed[i]*friction;
					ballgo = true;
					DoSteps();
					return true;
				}
			}
			return false;
		}
	}
}
