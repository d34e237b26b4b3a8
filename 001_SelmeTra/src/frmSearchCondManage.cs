/*
 * Manages user search conditions kept as XML files and shows them in a three-level tree: two fixed
 * roots, one kind node per file, and one leaf per named entry in that file. On load, ReadCond
 * scans the two condition folders and fills the tree. Each selection then enables only the buttons
 * that fit its depth. Kind buttons create, rename or delete whole .cond or .conds files. Entry
 * buttons import one entry from an outside file into a kind, export one entry to a standalone
 * file, or remove it. Each handler that changes the tree first writes the file, choosing folder,
 * extension and element name by comparing an ancestor's text with Search.UserCond.
 */
namespace SelmeTra {
    using BrariTia;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Management;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Dialog form; it is closed by btnClose or Escape, both of which set DialogResult to Cancel.
    /// </summary>
    public class frmSearchCondManage : Form {
        private Button btnAddKind;
        private Button btnClose;
        private Button btnDelKind;
        private Button btnDelTJ;
        private Button btnEditKind;
        private Button btnHelp;
        private Button btnInputTJ;
        private Button btnOutTJ;
        /// <summary>
        /// Shared by import and export: before each use, the handlers reset Filter, DefaultExt and
        /// CheckFileExists, so no setting carries over from the previous call.
        /// </summary>
        private OpenFileDialog openFD;
        /// <summary>
        /// Depth encodes meaning: depth 0 is a root (Search.UserCond or Search.UserConds), depth 1
        /// is a kind backed by one file, depth 2 is an entry named inside that file.
        /// </summary>
        private TreeView trvtj;
        private System.ComponentModel.Container components = null;

        public frmSearchCondManage() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Only enabled when a root node is selected, so SelectedNode is one of the two roots and
        /// its children are the existing kinds.
        /// </summary>
        private void btnAddKind_Click(object sender, EventArgs e) {
            frmSearchManageKindEdit edit = new frmSearchManageKindEdit("", "新增类别");
            edit.ShowDialog();
            edit.Dispose();
            if (edit.DialogResult == DialogResult.OK) {
                for (int i = 0; i < this.trvtj.SelectedNode.Nodes.Count; i++) {
                    // Uniqueness is checked against the tree, not the disk, without regard to case
                    // as file names are on Windows. Save below overwrites any existing file with
                    // the same name.
                    if (this.trvtj.SelectedNode.Nodes[i].Text.ToUpper() == edit.gs_Name.ToUpper()) {
                        STPub.Prompt("类别名称相同，请重新输入！", "新增类别");
                        return;
                    }
                }
                string str = "";
                // The selected root decides the folder and extension: the Search.UserCond root
                // maps to UserCondPath with .cond, anything else to UserCondsPath with .conds.
                if (this.trvtj.SelectedNode.Text == Search.UserCond) {
                    str = Search.UserCondPath() + edit.gs_Name + ".cond";
                }
                else {
                    str = Search.UserCondsPath() + edit.gs_Name + ".conds";
                }
                // A new kind file holds only an empty root element. ReadCond then lists it as a
                // kind with no entries, and InputCond or InputConds can append to it.
                string xml = "<?xml version='1.0' encoding='utf-8' ?><root></root>";
                XmlDocument document = new XmlDocument();
                document.LoadXml(xml);
                document.Save(str);
                // The tree node is added only after Save succeeds, so a failed write leaves the
                // tree unchanged.
                this.trvtj.SelectedNode.Nodes.Add(edit.gs_Name);
            }
        }

        /// <summary>
        /// Only enabled for a kind with no entries (see trvtj_AfterSelect), so removing its file
        /// discards no conditions shown in the tree.
        /// </summary>
        private void btnDelKind_Click(object sender, EventArgs e) {
            string path = "";
            if (this.trvtj.SelectedNode.Parent.Text == Search.UserCond) {
                path = Search.UserCondPath() + this.trvtj.SelectedNode.Text + ".cond";
            }
            else {
                path = Search.UserCondsPath() + this.trvtj.SelectedNode.Text + ".conds";
            }
            // File.Delete does not throw when the file is already gone, so the node is still
            // removed in that case.
            File.Delete(path);
            this.trvtj.SelectedNode.Remove();
        }

        /// <summary>
        /// Only enabled on an entry node (depth 2), so Parent and Parent.Parent both exist.
        /// </summary>
        private void btnDelTJ_Click(object sender, EventArgs e) {
            string xmlFile = "";
            string tagName = "";
            // A condition root is two levels below its root, so Parent.Parent identifies the kind
            // and Parent gives the category file.
            if (this.trvtj.SelectedNode.Parent.Parent.Text == Search.UserCond) {
                xmlFile = Search.UserCondPath() + this.trvtj.SelectedNode.Parent.Text + ".cond";
                tagName = "cond";
            }
            else {
                xmlFile = Search.UserCondsPath() + this.trvtj.SelectedNode.Parent.Text + ".conds";
                tagName = "conds";
            }
            XmlDocument document = new XmlDocument();
            document.Load(xmlFile);
            XmlNodeList elementsByTagName = document.GetElementsByTagName(tagName);
            XmlNode root = document.SelectSingleNode("//root");
            // The loop stops at the first element whose trimmed name matches, so at most one
            // element is removed even if several share the name.
            foreach (XmlNode cond in elementsByTagName) {
                if (cond.SelectSingleNode("name").InnerText.Trim() == this.trvtj.SelectedNode.Text) {
                    root.RemoveChild(cond);
                    break;
                }
            }
            // The file is saved before the node is removed, so the tree never shows a deletion
            // that did not reach disk.
            document.Save(xmlFile);
            // As in frmSearchManage: removed from its own category, which is then selected.
            TreeNode kind = this.trvtj.SelectedNode.Parent;
            this.trvtj.SelectedNode.Remove();
            this.trvtj.SelectedNode = kind;
        }

        /// <summary>
        /// Only enabled on a kind node, so Parent is a root and the rename stays within that root's
        /// folder.
        /// </summary>
        private void btnEditKind_Click(object sender, EventArgs e) {
            frmSearchManageKindEdit edit = new frmSearchManageKindEdit(this.trvtj.SelectedNode.Text, "编辑类别");
            edit.ShowDialog();
            edit.Dispose();
            if (edit.DialogResult == DialogResult.OK) {
                for (int i = 0; i < this.trvtj.SelectedNode.Parent.Nodes.Count; i++) {
                    // The node being renamed is skipped. A case-only change such as "abc" to "ABC"
                    // therefore passes the check.
                    if ((this.trvtj.SelectedNode.Parent.Nodes[i] != this.trvtj.SelectedNode) && (this.trvtj.SelectedNode.Parent.Nodes[i].Text.ToUpper() == edit.gs_Name.ToUpper())) {
                        STPub.Prompt("类别名称相同，请重新输入！", "编辑类别");
                        return;
                    }
                }
                string sourceFileName = "";
                string destFileName = "";
                if (this.trvtj.SelectedNode.Parent.Text == Search.UserCond) {
                    sourceFileName = Search.UserCondPath() + this.trvtj.SelectedNode.Text + ".cond";
                    destFileName = Search.UserCondPath() + edit.gs_Name + ".cond";
                }
                else {
                    sourceFileName = Search.UserCondsPath() + this.trvtj.SelectedNode.Text + ".conds";
                    destFileName = Search.UserCondsPath() + edit.gs_Name + ".conds";
                }
                // File.Move throws if the source is missing or the target already exists. The node
                // text is changed only after the move succeeds, so on an exception the tree keeps
                // the old name.
                File.Move(sourceFileName, destFileName);
                this.trvtj.SelectedNode.Text = edit.gs_Name;
            }
        }

        private void btnHelp_Click(object sender, EventArgs e) {
            STPub.ExecuteFile("http://www.stock-help.example/help.htm");
        }

        /// <summary>
        /// Only enabled on a kind node: Parent is the root that decides the file type, and
        /// SelectedNode is the kind that will receive the entry.
        /// </summary>
        private void btnInputTJ_Click(object sender, EventArgs e) {
            if (this.trvtj.SelectedNode.Parent.Text == Search.UserCond) {
                this.openFD.Filter = "脚本文件(*.cond)|*.cond|所有文件(*.*)|*.*";
                this.openFD.DefaultExt = "cond";
            }
            else {
                this.openFD.Filter = "脚本文件(*.conds)|*.conds|所有文件(*.*)|*.*";
                this.openFD.DefaultExt = "conds";
            }
            // Import requires an existing file, unlike export, which sets this to false.
            this.openFD.CheckFileExists = true;
            if (this.openFD.ShowDialog() == DialogResult.OK) {
                // DefaultExt, set just above from the root, doubles as the flag that picks the
                // .cond or .conds importer. The target path passed here is the same one the
                // importer rebuilds from SelectedNode.
                if (this.openFD.DefaultExt == "cond") {
                    this.InputCond(this.openFD.FileName, Search.UserCondPath() + this.trvtj.SelectedNode.Parent.Text + ".cond");
                }
                else {
                    this.InputConds(this.openFD.FileName, Search.UserCondsPath() + this.trvtj.SelectedNode.Parent.Text + ".conds");
                }
            }
        }

        /// <summary>
        /// Only enabled on an entry node. Parent.Parent is the root that decides the type, and
        /// Parent is the kind file that is read.
        /// </summary>
        private void btnOutTJ_Click(object sender, EventArgs e) {
            if (this.trvtj.SelectedNode.Parent.Parent.Text == Search.UserCond) {
                this.openFD.Filter = "脚本文件(*.cond)|*.cond|所有文件(*.*)|*.*";
                this.openFD.DefaultExt = "cond";
                // The dialog is prefilled with the entry's name, so exporting "X" suggests X plus
                // DefaultExt as the file name.
                this.openFD.FileName = this.trvtj.SelectedNode.Text;
            }
            else {
                this.openFD.Filter = "脚本文件(*.conds)|*.conds|所有文件(*.*)|*.*";
                this.openFD.DefaultExt = "conds";
                this.openFD.FileName = this.trvtj.SelectedNode.Text;
            }
            // Turned off so the user can type a file name that does not yet exist. An
            // OpenFileDialog is used here as a save dialog.
            this.openFD.CheckFileExists = false;
            if (this.openFD.ShowDialog() == DialogResult.OK) {
                if (this.openFD.DefaultExt == "cond") {
                    this.OutCond(Search.UserCondPath() + this.trvtj.SelectedNode.Parent.Text + ".cond", this.trvtj.SelectedNode.Text, this.openFD.FileName);
                }
                else {
                    this.OutConds(Search.UserCondsPath() + this.trvtj.SelectedNode.Parent.Text + ".conds", this.trvtj.SelectedNode.Text, this.openFD.FileName);
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Checks the children of the selected kind for an exact, case-sensitive match. This is
        /// stricter than the kind-name checks, which ignore case, so "Abc" and "ABC" can both be
        /// imported.
        /// </summary>
        private bool ExistsName(string s) {
            for (int i = 0; i < this.trvtj.SelectedNode.Nodes.Count; i++) {
                if (this.trvtj.SelectedNode.Nodes[i].Text == s) {
                    return true;
                }
            }
            return false;
        }

        private void frmSearchCondManage_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.F1) {
                STPub.ExecuteFile("http://www.stock-help.example/help.htm");
            }
        }

        private void frmSearchCondManage_KeyPress(object sender, KeyPressEventArgs e) {
            // Escape (27) sets DialogResult to Cancel, which closes the dialog when it is shown
            // modally. KeyPreview lets the form see the key before the focused control.
            if (e.KeyChar == (char)27) {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// The icon is loaded from stock.ico beside the executable before the tree is filled.
        /// Loading the icon throws if the file is absent, and ReadCond then does not run.
        /// </summary>
        private void frmSearchCondManage_Load(object sender, EventArgs e) {
            this.Icon = new Icon(Application.StartupPath + @"\stock.ico");
            ReadCond(this.trvtj);
        }

        /// <summary>
        /// btnClose has no Click handler; its DialogResult of Cancel closes the modal form on its
        /// own. KeyPreview is set so that F1 and Escape reach the form's key handlers.
        /// </summary>
        private void InitializeComponent() {
            this.btnHelp = new Button();
            this.btnOutTJ = new Button();
            this.btnClose = new Button();
            this.btnDelTJ = new Button();
            this.btnInputTJ = new Button();
            this.btnAddKind = new Button();
            this.btnDelKind = new Button();
            this.btnEditKind = new Button();
            this.trvtj = new TreeView();
            this.openFD = new OpenFileDialog();
            this.SuspendLayout();
            this.btnHelp.Location = new Point(211, 202);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(80, 23);
            this.btnHelp.TabIndex = 22;
            this.btnHelp.Text = "帮助";
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            this.btnOutTJ.Location = new Point(211, 160);
            this.btnOutTJ.Name = "btnOutTJ";
            this.btnOutTJ.Size = new Size(80, 23);
            this.btnOutTJ.TabIndex = 21;
            this.btnOutTJ.Text = "导出条件...";
            this.btnOutTJ.Click += new EventHandler(this.btnOutTJ_Click);
            this.btnClose.Location = new Point(211, 230);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(80, 23);
            this.btnClose.TabIndex = 20;
            this.btnClose.Text = "退出";
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnDelTJ.Location = new Point(211, 132);
            this.btnDelTJ.Name = "btnDelTJ";
            this.btnDelTJ.Size = new Size(80, 23);
            this.btnDelTJ.TabIndex = 19;
            this.btnDelTJ.Text = "删除条件";
            this.btnDelTJ.Click += new EventHandler(this.btnDelTJ_Click);
            this.btnInputTJ.Location = new Point(211, 104);
            this.btnInputTJ.Name = "btnInputTJ";
            this.btnInputTJ.Size = new Size(80, 23);
            this.btnInputTJ.TabIndex = 18;
            this.btnInputTJ.Text = "导入条件...";
            this.btnInputTJ.Click += new EventHandler(this.btnInputTJ_Click);
            this.btnAddKind.Location = new Point(211, 64);
            this.btnAddKind.Name = "btnAddKind";
            this.btnAddKind.Size = new Size(80, 23);
            this.btnAddKind.TabIndex = 17;
            this.btnAddKind.Text = "新增类别...";
            this.btnAddKind.Click += new EventHandler(this.btnAddKind_Click);
            this.btnDelKind.Location = new Point(211, 9);
            this.btnDelKind.Name = "btnDelKind";
            this.btnDelKind.Size = new Size(80, 23);
            this.btnDelKind.TabIndex = 16;
            this.btnDelKind.Text = "删除类别";
            this.btnDelKind.Click += new EventHandler(this.btnDelKind_Click);
            this.btnEditKind.Location = new Point(211, 36);
            this.btnEditKind.Name = "btnEditKind";
            this.btnEditKind.Size = new Size(80, 23);
            this.btnEditKind.TabIndex = 15;
            this.btnEditKind.Text = "编辑类别...";
            this.btnEditKind.Click += new EventHandler(this.btnEditKind_Click);
            this.trvtj.Cursor = Cursors.Hand;
            this.trvtj.Dock = DockStyle.Left;
            this.trvtj.HideSelection = false;
            this.trvtj.HotTracking = true;
            this.trvtj.ImageIndex = -1;
            this.trvtj.Location = new Point(0, 0);
            this.trvtj.Name = "trvtj";
            this.trvtj.SelectedImageIndex = -1;
            this.trvtj.Size = new Size(200, 266);
            this.trvtj.TabIndex = 14;
            this.trvtj.AfterSelect += new TreeViewEventHandler(this.trvtj_AfterSelect);
            this.AutoScaleBaseSize = new Size(6, 14);
            this.ClientSize = new Size(298, 266);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnOutTJ);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnDelTJ);
            this.Controls.Add(this.btnInputTJ);
            this.Controls.Add(this.btnAddKind);
            this.Controls.Add(this.btnDelKind);
            this.Controls.Add(this.btnEditKind);
            this.Controls.Add(this.trvtj);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSearchCondManage";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "组合条件管理";
            this.KeyDown += new KeyEventHandler(this.frmSearchCondManage_KeyDown);
            this.KeyPress += new KeyPressEventHandler(this.frmSearchCondManage_KeyPress);
            this.Load += new EventHandler(this.frmSearchCondManage_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Imports the first cond element of FromF into the selected kind's .cond file. Name
        /// clashes are resolved through a prompt loop, and the leaf is added only after the file is
        /// saved.
        /// </summary>
        private void InputCond(string FromF, string ToF) {
            string xmlFile = "";
            string name = "";
            string author = "";
            string version = "";
            string data = "";
            string memo = "";
            string content = "";
            string paraList = "";
            string script = "";
            XmlDocument document = new XmlDocument();
            try {
                document.Load(FromF);
                // Only the first cond element is taken. If the file has none, no exception occurs
                // and every field, name included, stays empty.
                foreach (XmlNode node in document.GetElementsByTagName("cond")) {
                    name = node.SelectSingleNode("name").InnerText.Trim();
                    author = node.SelectSingleNode("author").InnerText.Trim();
                    version = node.SelectSingleNode("version").InnerText.Trim();
                    data = node.SelectSingleNode("data").InnerText.Trim();
                    memo = node.SelectSingleNode("memo").InnerText.Trim();
                    content = node.SelectSingleNode("content").InnerText.Trim();
                    paraList = node.SelectSingleNode("paralist").InnerText.Trim();
                    script = node.SelectSingleNode("script").InnerText.Trim();
                    break;
                }
            }
            catch {
                STPub.Alert("文件格式不正确，不能导入！", "导入");
                return;
            }
            xmlFile = Search.UserCondPath() + this.trvtj.SelectedNode.Text + ".cond";
            // Re-asks until the name is free or the user cancels. With "A" and "A1" both present,
            // answering "A1" prompts again, and only a name such as "A2" ends the loop.
            while (this.ExistsName(name)) {
                frmSearchManageKindEdit edit = new frmSearchManageKindEdit(name, "条件名称重复");
                edit.ShowDialog();
                edit.Dispose();
                if (edit.DialogResult == DialogResult.OK) {
                    name = edit.gs_Name;
                }
                else {
                    return;
                }
            }
            // The same XmlDocument is reused. Load replaces the imported content with the target
            // kind file, so the fields must already be copied into locals.
            document.Load(xmlFile);
            XmlNode root = document.SelectSingleNode("//root");
            XmlElement condNode = document.CreateElement("cond");
            XmlElement nameNode = document.CreateElement("name");
            nameNode.InnerText = name;
            condNode.AppendChild(nameNode);
            XmlElement typeNode = document.CreateElement("type");
            // The type is always written as this fixed text, whatever type the imported file
            // carried.
            typeNode.InnerText = "用户";
            condNode.AppendChild(typeNode);
            XmlElement authorNode = document.CreateElement("author");
            authorNode.InnerText = author;
            condNode.AppendChild(authorNode);
            XmlElement versionNode = document.CreateElement("version");
            versionNode.InnerText = version;
            condNode.AppendChild(versionNode);
            XmlElement dataNode = document.CreateElement("data");
            dataNode.InnerText = data;
            condNode.AppendChild(dataNode);
            XmlElement memoNode = document.CreateElement("memo");
            memoNode.InnerText = memo;
            condNode.AppendChild(memoNode);
            XmlElement contentNode = document.CreateElement("content");
            contentNode.InnerText = content;
            condNode.AppendChild(contentNode);
            XmlElement paraListNode = document.CreateElement("paralist");
            paraListNode.InnerText = paraList;
            condNode.AppendChild(paraListNode);
            XmlElement scriptNode = document.CreateElement("script");
            scriptNode.InnerText = script;
            condNode.AppendChild(scriptNode);
            root.AppendChild(condNode);
            // Saved before the leaf is added, so the tree reflects only what is on disk.
            document.Save(xmlFile);
            this.trvtj.SelectedNode.Nodes.Add(name);
            STPub.Prompt("文件导入成功！", "导入");
        }

        /// <summary>
        /// Same flow as InputCond, for combinations: it reads the first conds element and appends a
        /// conds element with name, type, author, version, data, memo and fomula.
        /// </summary>
        private void InputConds(string FromF, string ToF) {
            string xmlFile = "";
            string name = "";
            string author = "";
            string version = "";
            string data = "";
            string memo = "";
            string formula = "";
            XmlDocument document = new XmlDocument();
            try {
                document.Load(FromF);
                foreach (XmlNode node in document.GetElementsByTagName("conds")) {
                    name = node.SelectSingleNode("name").InnerText.Trim();
                    author = node.SelectSingleNode("author").InnerText.Trim();
                    version = node.SelectSingleNode("version").InnerText.Trim();
                    data = node.SelectSingleNode("data").InnerText.Trim();
                    memo = node.SelectSingleNode("memo").InnerText.Trim();
                    // The tag is spelled "fomula" both here and where it is written below and in
                    // OutConds. Import and export only round-trip while all three spellings match.
                    formula = node.SelectSingleNode("fomula").InnerText.Trim();
                    break;
                }
            }
            catch {
                STPub.Alert("文件格式不正确，不能导入！", "导入");
                return;
            }
            xmlFile = Search.UserCondsPath() + this.trvtj.SelectedNode.Text + ".conds";
            while (this.ExistsName(name)) {
                frmSearchManageKindEdit edit = new frmSearchManageKindEdit(name, "组合名称重复");
                edit.ShowDialog();
                edit.Dispose();
                if (edit.DialogResult == DialogResult.OK) {
                    name = edit.gs_Name;
                }
                else {
                    return;
                }
            }
            document.Load(xmlFile);
            XmlNode root = document.SelectSingleNode("//root");
            XmlElement condsNode = document.CreateElement("conds");
            XmlElement nameNode = document.CreateElement("name");
            nameNode.InnerText = name;
            condsNode.AppendChild(nameNode);
            XmlElement typeNode = document.CreateElement("type");
            typeNode.InnerText = "用户";
            condsNode.AppendChild(typeNode);
            XmlElement authorNode = document.CreateElement("author");
            authorNode.InnerText = author;
            condsNode.AppendChild(authorNode);
            XmlElement versionNode = document.CreateElement("version");
            versionNode.InnerText = version;
            condsNode.AppendChild(versionNode);
            XmlElement dataNode = document.CreateElement("data");
            dataNode.InnerText = data;
            condsNode.AppendChild(dataNode);
            XmlElement memoNode = document.CreateElement("memo");
            memoNode.InnerText = memo;
            condsNode.AppendChild(memoNode);
            XmlElement formulaNode = document.CreateElement("fomula");
            formulaNode.InnerText = formula;
            condsNode.AppendChild(formulaNode);
            root.AppendChild(condsNode);
            document.Save(xmlFile);
            this.trvtj.SelectedNode.Nodes.Add(name);
            STPub.Prompt("文件导入成功！", "导入");
        }

        /// <summary>
        /// Copies the named entry from the kind file FromF into a new file ToF. That file holds a
        /// single cond element, the layout InputCond reads back.
        /// </summary>
        private void OutCond(string FromF, string Name, string ToF) {
            string author = "";
            string version = "";
            string data = "";
            string memo = "";
            string content = "";
            string paraList = "";
            string script = "";
            XmlDocument document = new XmlDocument();
            document.Load(FromF);
            // If no name matches, the fields stay empty and the file is still written, with Name
            // and empty values.
            foreach (XmlNode node in document.GetElementsByTagName("cond")) {
                if (node.SelectSingleNode("name").InnerText.Trim() == Name) {
                    author = node.SelectSingleNode("author").InnerText.Trim();
                    version = node.SelectSingleNode("version").InnerText.Trim();
                    data = node.SelectSingleNode("data").InnerText.Trim();
                    memo = node.SelectSingleNode("memo").InnerText.Trim();
                    script = node.SelectSingleNode("script").InnerText.Trim();
                    content = node.SelectSingleNode("content").InnerText.Trim();
                    paraList = node.SelectSingleNode("paralist").InnerText.Trim();
                    break;
                }
            }
            // The matched values must be read before LoadXml replaces the document. LoadXml parses
            // this concatenated text, so each field is escaped first, as frmSearchManage does.
            string xml = "<?xml version='1.0' encoding='utf-8' ?><root><cond><name>" + System.Security.SecurityElement.Escape(Name) + "</name><type>用户</type><author>" + System.Security.SecurityElement.Escape(author) + "</author><version>" + System.Security.SecurityElement.Escape(version) + "</version><data>" + System.Security.SecurityElement.Escape(data) + "</data><memo>" + System.Security.SecurityElement.Escape(memo) + "</memo><content>" + System.Security.SecurityElement.Escape(content) + "</content><paralist>" + System.Security.SecurityElement.Escape(paraList) + "</paralist><script>" + STPub.StrToXmlStr(script) + "</script></cond></root>";
            document.LoadXml(xml);
            document.Save(ToF);
            STPub.Prompt("文件导出完成！", "导出");
        }

        /// <summary>
        /// Exports one conds entry in the layout InputConds reads back: a root with a single conds
        /// element.
        /// </summary>
        private void OutConds(string FromF, string Name, string ToF) {
            string author = "";
            string version = "";
            string data = "";
            string memo = "";
            string formula = "";
            XmlDocument document = new XmlDocument();
            document.Load(FromF);
            foreach (XmlNode node in document.GetElementsByTagName("conds")) {
                if (node.SelectSingleNode("name").InnerText.Trim() == Name) {
                    author = node.SelectSingleNode("author").InnerText.Trim();
                    version = node.SelectSingleNode("version").InnerText.Trim();
                    data = node.SelectSingleNode("data").InnerText.Trim();
                    memo = node.SelectSingleNode("memo").InnerText.Trim();
                    formula = node.SelectSingleNode("fomula").InnerText.Trim();
                    break;
                }
            }
            // The formula goes through STPub.StrToXmlStr, as the script does in OutCond, while
            // every other field uses SecurityElement.Escape.
            string xml = "<?xml version='1.0' encoding='utf-8' ?><root><conds><name>" + System.Security.SecurityElement.Escape(Name) + "</name><type>用户</type><author>" + System.Security.SecurityElement.Escape(author) + "</author><version>" + System.Security.SecurityElement.Escape(version) + "</version><data>" + System.Security.SecurityElement.Escape(data) + "</data><memo>" + System.Security.SecurityElement.Escape(memo) + "</memo><fomula>" + STPub.StrToXmlStr(formula) + "</fomula></conds></root>";
            document.LoadXml(xml);
            document.Save(ToF);
            STPub.Prompt("文件导出完成！", "导出");
        }

        /// <summary>
        /// Public and static, so it can fill any TreeView with the same root, kind and entry
        /// layout. It rebuilds the tree from disk each time it is called.
        /// </summary>
        public static void ReadCond(TreeView trv) {
            // Clearing first keeps repeated calls from duplicating roots.
            trv.Nodes.Clear();
            TreeNode root = trv.Nodes.Add(Search.UserCond);
            string[] files = Directory.GetFiles(Search.UserCondPath(), "*.cond");
            for (int i = 0; i < files.Length; i++) {
                // Each file becomes one kind named after the file without its extension, so
                // "Trend.cond" appears as "Trend".
                TreeNode kind = root.Nodes.Add(Path.GetFileNameWithoutExtension(files[i]));
                XmlDocument document = new XmlDocument();
                document.Load(files[i]);
                foreach (XmlNode cond in document.GetElementsByTagName("cond")) {
                    // Entry names are added in document order, one leaf per cond element. A file
                    // with an empty root yields a kind with no leaves.
                    kind.Nodes.Add(cond.SelectSingleNode("name").InnerText);
                }
            }
            root = trv.Nodes.Add(Search.UserConds);
            files = Directory.GetFiles(Search.UserCondsPath(), "*.conds");
            for (int j = 0; j < files.Length; j++) {
                TreeNode kind = root.Nodes.Add(Path.GetFileNameWithoutExtension(files[j]));
                XmlDocument document = new XmlDocument();
                document.Load(files[j]);
                foreach (XmlNode conds in document.GetElementsByTagName("conds")) {
                    kind.Nodes.Add(conds.SelectSingleNode("name").InnerText);
                }
            }
            // All levels are expanded so every entry is visible without clicking.
            trv.ExpandAll();
        }

        /// <summary>
        /// Every button is first disabled, then re-enabled according to the selected node's depth;
        /// no button is enabled when no node is selected.
        /// </summary>
        private void trvtj_AfterSelect(object sender, TreeViewEventArgs e) {
            this.btnDelKind.Enabled = false;
            this.btnEditKind.Enabled = false;
            this.btnInputTJ.Enabled = false;
            this.btnDelTJ.Enabled = false;
            this.btnAddKind.Enabled = false;
            this.btnOutTJ.Enabled = false;
            // For example, an entry "X" under kind "A" under the UserCond root has three ancestors
            // up to null, so only delete and export are enabled.
            if (e.Node != null) {
                if (e.Node.Parent == null) {
                    this.btnAddKind.Enabled = true;
                }
                else if (e.Node.Parent.Parent == null) {
                    this.btnInputTJ.Enabled = true;
                    this.btnEditKind.Enabled = true;
                    // GetNodeCount(true) counts all descendants, so a kind can be deleted only
                    // when it has zero entries.
                    this.btnDelKind.Enabled = e.Node.GetNodeCount(true) < 1;
                }
                else if (e.Node.Parent.Parent.Parent == null) {
                    this.btnDelTJ.Enabled = true;
                    this.btnOutTJ.Enabled = true;
                }
            }
        }
    }
}
