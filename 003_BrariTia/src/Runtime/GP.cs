/*
 * Static helpers over CDayLine data, addressed by day number. ChuQuan scans back through recent
 * days for a low below 0.89 of the previous close. GP_Forecast rejects such windows. Otherwise it
 * builds per-day values over 11 days, turns them into two ratio series with running sums, and maps
 * the last few ratios to an integer code, or to -1.
 */
using STData;

namespace BrariTia.Runtime
{
	/// <summary>
	/// 功能：处理股票规则模块中的一些功能
	/// </summary>
	internal class GP
	{
		public GP()
		{
		}

		/// <summary>
		/// 判断第DayNo时是否除权过
		/// </summary>
		/// <param name="DayNo">传入的日线编号</param>
		/// <param name="Days">扫描的天数</param>
		/// <param name="DayLine">输入的日线类</param>
		/// <returns></returns>
		public static bool ChuQuan(int DayNo,int Days, STData.CDayLine DayLine)
		{
			if(DayLine == null)
				return false;
			if(DayNo>DayLine.DayCount||Days<1)
				return false;
			// The loop covers Days-1 day pairs. For DayNo=20 and Days=11, i runs 20 down to 11,
			// comparing close(i-1) with low(i). With Days=1 the loop does not run.
			for(int i=DayNo;i>DayNo-Days+1 && i>1;i--)
			{
				if(DayLine.GetClose(i-1)*0.89 >DayLine.GetLow(i))
					return true;
			}
			return false;
		}

		/// <summary>
		/// 根据股票庄家运行原理找出庄家运行规律
		/// </summary>
		/// <param name="DayNo"></param>
		/// <param name="DayLine"></param>
		/// <returns></returns>
		public static int GP_Forecast(int DayNo, STData.CDayLine DayLine)
		{
			if(DayLine == null)
				return -1;

			double cpk = 5;
			double cpd = 60;
			double cps = 40;
			double xh = 60;
			double xl = 40;
			double cpkd = 5;
			double xhx=60;
			double hdk=8;
			double cds=4;
			int T2=11;
			if(ChuQuan(DayNo,T2,DayLine) == true)
			{
				return -1;
			}
			if(DayNo<T2||DayNo>DayLine.DayCount)
				return -1;
			double[] ya = new double[T2+1];
			double[] yb = new double[T2+1];
			double[] a1 = new double[T2+1];
			double[] b1 = new double[T2+1];
			double[] c1 = new double[T2+1];
			a1[1]=0;
			b1[1]=0;
			c1[1]=0;
			double sa=0;
			double sb=0;
			double sc=0;
			// Days DayNo-9 to DayNo: a1 is the rise in high, floored at 0; b1 is the fall in low,
			// floored at 0; c1 is the largest of high-low, |high-prevclose| and |low-prevclose|.
			for(int cpk1=2;cpk1<=T2;cpk1++)
			{
				double x1 = DayLine.GetHigh(DayNo-T2+cpk1);
				double x2 = DayLine.GetHigh(DayNo-T2+cpk1-1);
				double x3 = DayLine.GetLow(DayNo-T2+cpk1);
				double x4 = DayLine.GetLow(DayNo-T2+cpk1-1);
				double y1 = DayLine.GetClose(DayNo-T2+cpk1-1);
				if((a1[cpk1]=x1-x2)<0)a1[cpk1]=0;
				if((b1[cpk1]=x4-x3)<0)b1[cpk1]=0;
				double h1 = x1-x3;
				double h2 = x1-y1;
				if(h2<0)h2=-h2;
				double h3 = x3-y1;
				if(h3<0)h3=-h3;
				if(h1<h2)h1=h2;
				if(h1<h3)h1=h3;
				c1[cpk1]=h1;
			}
			// Indexes 2 to 7 only accumulate. At 8 the sums drop a1[1], which is 0, leaving seven
			// terms (2 to 8). From 9 on, each new term replaces the one seven back, so ya and yb
			// exist for indexes 8 to 11.
			for(int cpk1=2;cpk1<=T2;cpk1++)
			{
				if(cpk1<8)
				{
					sa+=a1[cpk1];
					sb+=b1[cpk1];
					sc+=c1[cpk1];
				}
				else
				{
					sa+=a1[cpk1]-a1[cpk1-7];
					sb+=b1[cpk1]-b1[cpk1-7];
					sc+=c1[cpk1]-c1[cpk1-7];
					// A zero range sum gives ratios of 0 instead of a division by zero.
					if(sc==0)
					{
						ya[cpk1]=0;
						yb[cpk1]=0;
					}
					else
					{
						ya[cpk1] = sa/sc*100;
						yb[cpk1] = sb/sc*100;
					}
				}				
			}
			double mn = ya[T2];
			double mt = ya[T2-1];
			double cp = yb[T2];
			double cpk2 = yb[T2-1];
			double xl2 = yb[T2-2];
			double xx2 = yb[T2-3];
			// The rules are checked in a fixed order, so the first matching condition sets the
			// code; if none match, the result is -1.
			if(mn<=cpkd)
			{
				if(xl2>xl&&xl2<xhx&&xl2-xx2>hdk&&cpk2-xl2<cds&&cpk2>xl2&&cpk2-cp>cds)
					return 1;
				if(cp>=cpd)
				{
					if(cpk2-cp>cds)
						return 2;
					else
						return 101;
				}
				if(cp>cps)
				{
					if(cpk2-cp>cds)
						return 3;
					else
						return 201;
				}
			}
			if(cp<=cpk)
			{
				if(mn>=xh)
				{
					if(mn-mt>hdk)
						return 1201;
					else if(mn<mt)
						return 1001;
					else
						return 1101;
				}
				if(mn>xl)
				{
					if(mn-mt>cds)
						return 1202;
					else if(mn<mt)
						return 1002;
					else
						return 1102;
				}
			}
			return -1;
		}

	}
}
