using BrariTia.Runtime;
using Xunit;

namespace SelmeTra.Tests
{
    public class ScriptTests
    {
        static CVar RunScript(string script)
        {
            CVar result = Run.RunFileScript(script);
            Assert.False(Run.Err.IsErr(), Run.Err.ErrMsg);
            return result;
        }

        [Fact]
        public void Operators()
        {
            CVar r = RunScript(@"string main()
{
	int a = 7;
	int[] v = newint(3);
	a += 3; a -= 2; a *= 3; a /= 5; a %= 3;
	v[1] = 5; v[1]++; v[1] += 4;
	return ToString(a) + "" "" + ToString(v[1]);
}");
            Assert.Equal("1 10", r.ToString());
        }
    }
}
