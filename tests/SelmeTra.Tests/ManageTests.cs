/*
 * Exercises the two condition manager forms end to end: adding a category, refusing a name that
 * differs only in letter case, renaming, importing a file, exporting an item, and deleting the
 * item and then its category. Each category is one file in a user folder given by Search, and the
 * asserts read those files directly. Every step works on the tree node the previous step created
 * or renamed, so the order within each test matters. Files left by an earlier run are deleted
 * first, so the File.Exists checks start from nothing.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace SelmeTra.Tests
{
    public class ManageTests
    {
        static void Name(string name)
        {
            // Fills in the name in the category edit dialog that the next button click opens, and
            // confirms it.
            Ui.On<frmSearchManageKindEdit>(k => { Ui.Field<TextBox>(k, "txtName").Text = name; Ui.Click(k, "btnEnter_Click"); });
        }

        /// <summary>A file outside the app folder, as a user picks one.</summary>
        static string Temp(string name)
        {
            return Path.Combine(Path.GetTempPath(), name);
        }

        /// <summary>After a delete the tree shows the category, empty and selected, with the buttons of a category.</summary>
        static void AtEmptyCategory(Form frm, string category)
        {
            TreeNode kind = Ui.Field<TreeView>(frm, "trvtj").SelectedNode;
            Assert.Equal(category, kind.Text);
            Assert.Empty(kind.Nodes);
            Assert.True(Ui.Field<Button>(frm, "btnDelKind").Enabled);
            Assert.False(Ui.Field<Button>(frm, "btnDelTJ").Enabled);
        }

        [Fact]
        public void ScriptCategoriesAndConditions()
        {
            string exported = Temp("selmetra-export.script");
            // The upper-case variant is deleted as well, so a file left behind by an earlier
            // failed duplicate check cannot make the File.Exists check below pass or fail wrongly.
            foreach (string f in new[] { exported, Search.UserScriptPath() + "临时类别a.script", Search.UserScriptPath() + "临时类别A.script", Search.UserScriptPath() + "改名类别.script" })
                File.Delete(f);
            Ui.Run(() =>
            {
                var frm = new frmSearchManage();
                frm.Show();
                var openFD = Ui.Field<OpenFileDialog>(frm, "openFD");

                Ui.Select(frm, "trvtj", "用户脚本");
                Name("临时类别a");
                Ui.Click(frm, "btnAddKind_Click");
                Assert.True(File.Exists(Search.UserScriptPath() + "临时类别a.script"));
                // a name that differs only in case is the same category
                Ui.Select(frm, "trvtj", "用户脚本");
                Name("临时类别A");
                Ui.Click(frm, "btnAddKind_Click");
                // The refused name shows this message and writes no file.
                Assert.Contains("类别名称相同，请重新输入！", Ui.Messages);
                Assert.False(File.Exists(Search.UserScriptPath() + "临时类别A.script"));
                Ui.Select(frm, "trvtj", "用户脚本", "临时类别a");
                Name("改名类别");
                Ui.Click(frm, "btnEditKind_Click");
                Assert.False(File.Exists(Search.UserScriptPath() + "临时类别a.script"));

                // import a system script file into the category, export it, delete it
                Ui.Select(frm, "trvtj", "用户脚本", "改名类别");
                // Ui.OnFile sets the path the open dialog returns. The path is given with forward
                // slashes, so the import has to accept that separator.
                Ui.OnFile(openFD, (Search.SysScriptPath() + "系统选股.script").Replace('\\', '/'));
                Ui.Click(frm, "btnInputTJ_Click");
                Assert.Contains("文件导入成功！", Ui.Messages);
                string file = Search.UserScriptPath() + "改名类别.script";
                Assert.Contains("<name>今日阳线</name>", File.ReadAllText(file));

                Ui.Select(frm, "trvtj", "用户脚本", "改名类别", "今日阳线");
                Ui.OnFile(openFD, exported);
                Ui.Click(frm, "btnOutTJ_Click");
                string text = File.ReadAllText(exported);
                Assert.Contains("<name>今日阳线</name>", text);
                // The > in the condition text is stored escaped in the exported XML.
                Assert.Contains("close() &gt; open()", text);

                Ui.Click(frm, "btnDelTJ_Click");
                Assert.DoesNotContain("今日阳线", File.ReadAllText(file));
                AtEmptyCategory(frm, "改名类别");
                Ui.Click(frm, "btnDelKind_Click");
                Assert.False(File.Exists(file));
                frm.Dispose();
            });
        }

        [Fact]
        public void UserConditionsAndCombinations()
        {
            Ui.Run(() =>
            {
                var frm = new frmSearchCondManage();
                frm.Show();
                var openFD = Ui.Field<OpenFileDialog>(frm, "openFD");
                // Each row holds the root node, the category, an existing item and the file
                // extension. The extension picks the user folder and names the export file.
                string[][] kinds = { new[] { "用户条件", "我的条件", "收盘价站上均线", "cond" }, new[] { "用户条件组合", "我的组合", "阳线且站上均线", "conds" } };
                foreach (string[] k in kinds)
                {
                    string folder = k[3] == "cond" ? Search.UserCondPath() : Search.UserCondsPath();
                    string exported = Temp("selmetra-export." + k[3]);
                    foreach (string f in new[] { exported, folder + "临时a." + k[3], folder + "临时A." + k[3], folder + "新类." + k[3] })
                        File.Delete(f);

                    // Exports an existing item first, which gives a file to change and then import
                    // into the new category.
                    Ui.Select(frm, "trvtj", k[0], k[1], k[2]);
                    Ui.OnFile(openFD, exported);
                    Ui.Click(frm, "btnOutTJ_Click");
                    Assert.Contains("<name>" + k[2] + "</name>", File.ReadAllText(exported));
                    var doc = new XmlDocument();
                    doc.Load(exported);
                    // Writes a memo containing & and < through XmlDocument, which escapes them on
                    // save. The import and the second export must then carry that text through
                    // unchanged.
                    doc.SelectSingleNode("//memo").InnerText = "量&价<齐升";
                    doc.Save(exported);

                    Ui.Select(frm, "trvtj", k[0]);
                    Name("临时a");
                    Ui.Click(frm, "btnAddKind_Click");
                    Ui.Select(frm, "trvtj", k[0]);
                    Name("临时A");
                    Ui.Click(frm, "btnAddKind_Click");
                    Assert.Contains("类别名称相同，请重新输入！", Ui.Messages);
                    Assert.False(File.Exists(folder + "临时A." + k[3]));
                    Ui.Select(frm, "trvtj", k[0], "临时a");
                    Name("新类");
                    // Renaming the category renames its file to 新类 with the row's extension.
                    Ui.Click(frm, "btnEditKind_Click");
                    string file = folder + "新类." + k[3];
                    Assert.True(File.Exists(file));

                    Ui.Select(frm, "trvtj", k[0], "新类");
                    Ui.OnFile(openFD, exported);
                    Ui.Click(frm, "btnInputTJ_Click");
                    Assert.Contains("<name>" + k[2] + "</name>", File.ReadAllText(file));

                    // the memo with & and < exports and reads back unchanged
                    Ui.Select(frm, "trvtj", k[0], "新类", k[2]);
                    Ui.OnFile(openFD, exported);
                    Ui.Click(frm, "btnOutTJ_Click");
                    doc.Load(exported);
                    Assert.Equal("量&价<齐升", doc.SelectSingleNode("//memo").InnerText);
                    Assert.Equal(k[2], doc.SelectSingleNode("//name").InnerText);

                    Ui.Click(frm, "btnDelTJ_Click");
                    Assert.DoesNotContain(k[2], File.ReadAllText(file));
                    AtEmptyCategory(frm, "新类");
                    Ui.Click(frm, "btnDelKind_Click");
                    Assert.False(File.Exists(file));
                }
                // Closing through the button must leave the form with DialogResult Cancel.
                Ui.Field<Button>(frm, "btnClose").PerformClick();
                Assert.Equal(DialogResult.Cancel, frm.DialogResult);
                frm.Dispose();
            });
        }
    }
}
