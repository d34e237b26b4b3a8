/*
 * Compiles and runs scripts in the program's own C-like language through Run, and compares what
 * main returns as text. Each expected string is a worked trace of its script. The tests cover
 * operators, control flow, functions, compile errors, values missing on bad arguments, a
 * moving-window search over a day line, and the two script-driven windows. Scripts that need a
 * current stock are compiled with CompileFile, given a new CEnvironment, and only then run with
 * RunFileFun, because the environment holds state such as the break flag.
 */
using System.IO;
using System.Windows.Forms;
using BrariTia.Runtime;
using BrariTia.Windows;
using STData;
using Xunit;

namespace SelmeTra.Tests
{
    public class ScriptTests
    {
        /// <summary>
        /// Fails the test on any compile or run error before the result is turned into text. The
        /// CVar can be non-null while its text is null.
        /// </summary>
        static string RunScript(string script)
        {
            CVar result = Run.RunFileScript(script);
            Assert.False(Run.Err.IsErr(), Run.Err.ErrMsg);
            Assert.NotNull(result);
            return result.ToString();
        }

        [Fact]
        public void Operators()
        {
            // Traced: a goes 7, 10, 8, 24, 4, 1. Then 2+10%4*5 is 2+2*5 = 12. ^ is a power, so p
            // is 8, then 64, then 9 after -= 55. v[1] goes 5, 6, 10, 9, 18, 6, 1 and v[2] is 2, so
            // v[1]+v[2]-2 is 1. d is 2.5 and w[0] is 4, giving 2. Commas become points so that a
            // decimal comma from the culture does not change 2.5.
            Assert.Equal("1 12 1 9 8 5 1 0 1 1 0 1 -4 2 2.5 ab abc 1 1", RunScript(@"string main()
{
	int a = 7;
	int p = 2 ^ 3;
	double d = 5.0;
	string s = ""a"";
	int[] v = newint(3);
	double[] w = newdouble(2);
	string[] t = newstring(1);
	a += 3; a -= 2; a *= 3; a /= 5; a %= 3;
	v[1] = 5; v[1]++; v[1] += 4; v[1] -= 1; v[1] *= 2; v[1] /= 3; v[1] %= 5;
	v[2] = 3; v[2]--;
	w[0] = 1.5; w[0] *= 2.0; w[0] += 1;
	t[0] = ""a""; t[0] += ""b"";
	p ^= 2; p--; p++; p -= 55;
	s += ""bc"";
	d /= 2.0;
	return ToString(a) + "" "" + ToString(2 + 10 % 4 * 5) + "" "" + ToString(v[1] + v[2] - 2) + "" "" + ToString(p)
		+ "" "" + ToString(8 - 0) + "" "" + ToString(10 / 2) + "" "" + ToString(3 > 2) + "" "" + ToString(3 < 2)
		+ "" "" + ToString(2 >= 2) + "" "" + ToString(2 != 3) + "" "" + ToString(!(1 == 1)) + "" "" + ToString((1 && 2) + (0 || 0))
		+ "" "" + ToString(-(2 + 2)) + "" "" + ToString((int)w[0] - 2) + "" "" + ToString(d) + "" "" + t[0] + "" "" + s
		+ "" "" + ToString((double)1 == 1.0) + "" "" + ToString(""ab"" < ""b"");
}").Replace(",", "."));
            // ++ and -- are postfix: the expression gives the value from before the step
            Assert.Equal("0 1 5 4 7 1 8 0.1 1.1", RunScript(@"string main()
{
	int i = 0; int j = 5; int[] a = newint(2); double[] w = newdouble(1);
	int y = i++; int z = j--;
	a[0] = 7; a[1] = 8; w[0] = 0.1;
	int k = 0; int b = a[k++]; double x = w[0]++;
	return ToString(y) + "" "" + ToString(i) + "" "" + ToString(z) + "" "" + ToString(j) + "" "" + ToString(b) + "" "" + ToString(k)
		+ "" "" + ToString(a[1]) + "" "" + ToString(x) + "" "" + ToString(w[0]);
}").Replace(",", "."));
        }

        [Fact]
        public void ControlFlow()
        {
            // n sums the even i below the break at 8: 0+2+4+6 = 12. odd counts 1, 3, 5 and 7, so
            // odd-1 is 3. w adds 1 four times plus 2 at i==3, giving 6. The do loop stops at k =
            // 10, so e takes the middle branch and is 4. The goto loop adds 5 five times, giving
            // 25.
            Assert.Equal("12 6 10 4 25 3", RunScript(@"string main()
{
	int i; int n = 0; int w = 0; int k = 0; int e = 0; int g = 0; int odd = 0;
	for(i = 0; i < 10; i++)
	{
		if(i == 8) break;
		if(i % 2 == 1) { odd++; continue; }
		n += i;
	}
	i = 0;
	while(i < 4) { i++; w += 1; if(i == 3) w += 2; else w += 0; }
	do { k += 2; } while(k < 10);
	if(k > 100) e = 1; else if(k > 5) e = 4; else e = 2;
	i = 0;
again:
	g += 5; i++;
	if(i < 5) goto again;
	return ToString(n) + "" "" + ToString(w) + "" "" + ToString(k) + "" "" + ToString(e) + "" "" + ToString(g) + "" "" + ToString(odd - 1);
}"));
        }

        [Fact]
        public void FunctionsPassValuesAndArrays()
        {
            // Fill changes a[2] in the caller to 3*3 = 9, so arrays pass by reference and Sum
            // gives 1+2+9 = 12. Half divides by 2.0 for 7.5, and Fact(3) recurses to 6.
            Assert.Equal("12 7.5 x-y 9 6", RunScript(@"string main()
{
	int[] a = newint(3);
	a[0] = 1; a[1] = 2; a[2] = 3;
	Fill(a, 3);
	return ToString(Sum(a)) + "" "" + ToString(Half(15)) + "" "" + Join(""x"", ""y"") + "" "" + ToString(a[2]) + "" "" + ToString(Fact(3));
}
int Sum(int[] v)
{
	int i; int s = 0;
	for(i = 0; i < ArrayLength(v); i++) s += v[i];
	return s;
}
void Fill(int[] v, int n)
{
	v[2] = v[2] * n;
}
double Half(int n)
{
	return n / 2.0;
}
string Join(string x, string y)
{
	return x + ""-"" + y;
}
int Fact(int n)
{
	if(n <= 1) return 1;
	return n * Fact(n - 1);
}"));
        }

        [Fact]
        public void CompileErrorGivesRowAndColumn()
        {
            // Rows count from 1 over \r\n lines, so the string assigned to an int on the fourth
            // line is reported at row 4.
            Assert.Null(Run.CompileFile("int main()\r\n{\r\n\tint a;\r\n\ta = \"x\";\r\n\treturn a;\r\n}"));
            Assert.True(Run.Err.IsErr());
            Assert.Equal(4, Run.Err.ErrRow);
            Assert.NotNull(Run.Err.ErrMsg);
            Assert.Null(Run.CompileFile("int main()\r\n{\r\n\treturn 1\r\n"));
            Assert.True(Run.Err.IsErr());
            // RunFileScript keeps the compile error
            Assert.Null(Run.RunFileScript("int main()\r\n{\r\n\tint a = 1;\r\n\tif(a > 0 return a;\r\n\treturn 0;\r\n}"));
            Assert.True(Run.Err.IsErr());
            Assert.Equal(4, Run.Err.ErrRow);
            Assert.NotNull(Run.Err.ErrMsg);
            // a computed value is no assignment target
            Assert.Null(Run.CompileFile("int main()\r\n{\r\n\tint a = 1; int b = 2;\r\n\t(a + b) = 3;\r\n\treturn a;\r\n}"));
            Assert.Equal(4, Run.Err.ErrRow);
            Assert.Null(Run.CompileFile("int main(){ int a = 1; int b = 2; (a + b)++; return a; }"));
            Assert.True(Run.Err.IsErr());
        }

        [Fact]
        public void BracedIfAsTheBodyOfABracelessStatement()
        {
            // The braced if is the whole body of the for, so x counts j = 2 and 3, reaching 2. The
            // nested ifs then set y to 1.
            Assert.Equal("2 1", RunScript("string main(){ int j; int x = 0; int y = 0; for(j=0;j<4;j++) if(j>1) { x=x+1; } if(x > 1) if(x < 3) { y = 1; } return ToString(x) + \" \" + ToString(y); }"));
        }

        /// <summary>
        /// One returns 1 as a double, so 1.5 &gt; 1.4 gives 1. Two truncates 2.7 to 2. Inc(a) and
        /// Inc(3) leave a and the literal 3 unchanged, while Inc(0) gives 1.
        /// </summary>
        [Fact]
        public void MendedSlips()
        {
            // for(;;) with an empty condition loops until break
            Assert.Equal("5", RunScript("string main(){ int i = 0; for(;;) { if(i >= 5) break; i++; } return ToString(i); }"));
            // a return value takes the declared type
            Assert.Equal("1 2", RunScript("string main(){ return ToString(One() + 0.5 > 1.4) + \" \" + ToString(Two()); } double One(){ return 1; } int Two(){ return 2.7; }"));
            // a callee writing its parameter changes neither the caller's variable nor the literal
            Assert.Equal("3 3 1", RunScript("string main(){ int a = 3; Inc(a); Inc(3); return ToString(a) + \" \" + ToString(Same(3)) + \" \" + ToString(Inc(0)); } int Inc(int x){ x++; return x; } int Same(int x){ return x; }"));
            // computed arguments of DayLine_IsReaded and Stock_GetNo
            int no = Market.No("000002");
            // DayLine_IsReaded of -1 gives 0. Both forms of Stock_GetNo must find 000002 from
            // computed strings, one by name and one by market plus code.
            Assert.Equal("0 " + no + " " + no, RunScript("string main(){ return ToString(DayLine_IsReaded(-1 + 0)) + \" \" + ToString(Stock_GetNo(\"万和\" + \"电器\")) + \" \" + ToString(Stock_GetNo(\"0\", \"00000\" + \"2\")); }"));
            // || gives 1, not its left operand
            Assert.Equal("1", RunScript("string main(){ return ToString((2+3)||0); }"));
            // GP_Forecast tells a small rise at a middle level (1102) from a sharp one (1202)
            CFunLib lib = Run.CompileFile("int main(){ SetCurrentStock(" + Market.No("600004") + "); return GP_Forecast(212); }");
            lib.Environment = new CEnvironment();
            Assert.Equal("1102", Run.RunFileFun(lib).ToString());
        }

        /// <summary>
        /// Each IsNull check reads 1: a substring start with no value, array ranges starting at -1,
        /// and a read into an unallocated array all give no value.
        /// </summary>
        [Fact]
        public void MissingOrOutOfRangeArgumentsGiveNoValue()
        {
            // close() has no value outside a stock, so (int)close() is an int without one
            Assert.Equal("0 1 1 1 1 1", RunScript(@"string main()
{
	int[] v = newint(3);
	double[] d = newdouble(3);
	int[] b;
	int f = fopenRead(""" + Path.Combine(Market.Folder, "codes.dat") + @""");
	v[(int)close()] ^= 2;
	ArrayLet(d, -1, 2, 1.0);
	int n = fread(f, b, 4);
	fclose(f);
	return ToString(v[0]) + "" "" + ToString(IsNull(Substring(""abc"", (int)close(), 1))) + "" "" + ToString(IsNull(ArraySum(d, -1, 2)))
		+ "" "" + ToString(IsNull(ArrayMax(d, -1, 2))) + "" "" + ToString(IsNull(ArrayMin(d, -1, 2))) + "" "" + ToString(IsNull(n));
}"));
        }

        [Fact]
        public void MoveFindCountsDaysFromTheStartDay()
        {
            // Ref(close(), -1) has no value on the start day, so the first valid sample is day 1
            int no = Market.No("600003");
            double[][] bars = Market.Bars("sh600003");
            // Finds the lowest and highest close among the last nine bars, with j counting back
            // from the last bar. The comparisons are strict, so on a tie the later bar is kept.
            int last = bars.Length - 1, min = 0, max = 0;
            for (int j = 1; j < 9; j++)
            {
                if (bars[last - j][4] < bars[last - min][4]) min = j;
                if (bars[last - j][4] > bars[last - max][4]) max = j;
            }
            CFunLib lib = Run.CompileFile("string main(){ SetCurrentStock(" + no + "); return ToString(MoveFindMin(Ref(close(), -1), 10)) + \" \" + ToString(MoveFindMax(Ref(close(), -1), 10)); }");
            lib.Environment = new CEnvironment();
            // Ref(close(), -1) shows on day d the bar d-1 days back, so bar last-j is sampled on
            // day j+1. That is why 1 is added to min and max.
            Assert.Equal((min + 1) + " " + (max + 1), Run.RunFileFun(lib).ToString());
        }

        [Fact]
        public void InputBoxAndProgressWindow()
        {
            Ui.Run(() =>
            {
                // OK returns the typed text. On cancel, Win_Input gives a CVar whose text is null,
                // so RunScript returns null.
                Ui.On<WInputBox>(f => { f.txtInput.Text = "12"; Ui.Click(f, "btnOK_Click"); });
                Assert.Equal("12", RunScript("string main(){ return Win_Input(\"阈值\", \"输入\", \"5\"); }"));
                Ui.On<WInputBox>(f => f.DialogResult = DialogResult.Cancel);
                Assert.Null(RunScript("string main(){ return Win_Input(\"阈值\", \"输入\", \"5\"); }"));

                // the window runs function 0 once shown; its break button stops the loop
                CFunLib lib = Run.CompileFile(@"int main()
{
	int i = 0;
	Win_ProgressBar_Show(""计算中"", ""进度"", ""开始"", ""中断"", 1);
	while(!Win_ProgressBar_IsBreaked()) { i++; Win_ProgressBar_SetValue(i % 100, ToString(i)); }
	return i;
}");
                lib.Environment = new CEnvironment();
                string info = null;
                // The break click sets m_Break to 1, which ends the script's loop through
                // Win_ProgressBar_IsBreaked. info shows that the window was opened.
                Ui.On<WProgressBar>(f => { Ui.Click(f, "btnBreak_Click"); info = f.txtInfo.Text; });
                CVar v = Run.RunProgBarFun(lib);
                Assert.NotNull(v);
                Assert.Equal(1, lib.Environment.m_Break);
                Assert.NotNull(info);
            });
        }
    }
}
