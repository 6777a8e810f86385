namespace NORDENEX
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.ProgBar = new System.Windows.Forms.ProgressBar();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddNewBlankImage = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiOpenInto = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiExit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiUndo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.MIClearUndos = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiEditCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEditPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiNewImageFromSelection = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEditClearAlpha = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCrop = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSaveSelection = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiFeather = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiInvertSelection = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDeselect = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSelectionFromEquation = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCreateSelectionFromChannel = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiPanelLayout = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDefaultRPL = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiDefaultWithChannelsRPL = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiPrimaryWithPrimitiveRPL = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiPrimaryWithNMRPL = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSplitRPL = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSplitNMRPL = new System.Windows.Forms.ToolStripMenuItem();
            this.tssView1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiShowBorder = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiShiftingBG = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Zoom25MI = new System.Windows.Forms.ToolStripMenuItem();
            this.Zoom50MI = new System.Windows.Forms.ToolStripMenuItem();
            this.Zoom75MI = new System.Windows.Forms.ToolStripMenuItem();
            this.Zoom100MI = new System.Windows.Forms.ToolStripMenuItem();
            this.Zoom150MI = new System.Windows.Forms.ToolStripMenuItem();
            this.Zoom200MI = new System.Windows.Forms.ToolStripMenuItem();
            this.Zoom250MI = new System.Windows.Forms.ToolStripMenuItem();
            this.Zoom300MI = new System.Windows.Forms.ToolStripMenuItem();
            this.Zoom400MI = new System.Windows.Forms.ToolStripMenuItem();
            this.Zoom800MI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.FrameMI = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChangeDelay = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRename = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiReverseOrder = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMakeSameSizePad = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.PasteNewMI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiRenderTextFrame = new System.Windows.Forms.ToolStripMenuItem();
            this.LayerMI = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMergeDown = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.ReverseOrderLMI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.PasteNewLMI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiRenderTextToLayer = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiModifiers = new System.Windows.Forms.ToolStripMenuItem();
            this.alphaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMakeOpaque = new System.Windows.Forms.ToolStripMenuItem();
            this.renderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi3DGraph = new System.Windows.Forms.ToolStripMenuItem();
            this.resizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCustomResize = new System.Windows.Forms.ToolStripMenuItem();
            this.miInformation = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiIsGrayscale = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCountWhiteRegions = new System.Windows.Forms.ToolStripMenuItem();
            this.WindowMI = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiWindow_FramesLayers = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiHintsWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.DebugMI = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiShaderEditor = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDonate = new System.Windows.Forms.ToolStripMenuItem();
            this.RenderPanel = new System.Windows.Forms.Panel();
            this.sbVerticle = new System.Windows.Forms.VScrollBar();
            this.ToolsStrip = new System.Windows.Forms.ToolStrip();
            this.tsbClr1 = new System.Windows.Forms.ToolStripButton();
            this.tsbClr2 = new System.Windows.Forms.ToolStripButton();
            this.tsbClr3 = new System.Windows.Forms.ToolStripButton();
            this.tsbClr4 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbNoTool = new System.Windows.Forms.ToolStripButton();
            this.tscbWorkingMode = new System.Windows.Forms.ToolStripComboBox();
            this.OpenDlg = new System.Windows.Forms.OpenFileDialog();
            this.RenderTimer = new System.Windows.Forms.Timer(this.components);
            this.SaveDlg = new System.Windows.Forms.SaveFileDialog();
            this.ToolToolStrip = new System.Windows.Forms.ToolStrip();
            this.SBar = new System.Windows.Forms.StatusStrip();
            this.SBarLbl1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.ClrStatusLbl = new System.Windows.Forms.ToolStripStatusLabel();
            this.MemLbl = new System.Windows.Forms.ToolStripStatusLabel();
            this.sbHorizontal = new System.Windows.Forms.HScrollBar();
            this.pnlCorner = new System.Windows.Forms.Panel();
            this.menuStrip1.SuspendLayout();
            this.ToolsStrip.SuspendLayout();
            this.SBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // ProgBar
            // 
            this.ProgBar.Location = new System.Drawing.Point(96, 240);
            this.ProgBar.Name = "ProgBar";
            this.ProgBar.Size = new System.Drawing.Size(200, 16);
            this.ProgBar.TabIndex = 0;
            this.ProgBar.Visible = false;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.tsmiEdit,
            this.toolStripMenuItem1,
            this.viewToolStripMenuItem,
            this.FrameMI,
            this.LayerMI,
            this.tsmiModifiers,
            this.miInformation,
            this.WindowMI,
            this.tsmiAbout,
            this.DebugMI,
            this.tsmiDonate});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(662, 24);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAddNewBlankImage,
            this.toolStripSeparator4,
            this.tsmiOpenInto,
            this.toolStripSeparator1,
            this.tsmiSave,
            this.tsmiSaveAs,
            this.toolStripSeparator2,
            this.tsmiExit});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // tsmiAddNewBlankImage
            // 
            this.tsmiAddNewBlankImage.Image = global::NORDENEX.Properties.Resources.plus;
            this.tsmiAddNewBlankImage.Name = "tsmiAddNewBlankImage";
            this.tsmiAddNewBlankImage.Size = new System.Drawing.Size(316, 22);
            this.tsmiAddNewBlankImage.Text = "Add new blank image to document...";
            this.tsmiAddNewBlankImage.Click += new System.EventHandler(this.ModifierMI_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(313, 6);
            // 
            // tsmiOpenInto
            // 
            this.tsmiOpenInto.Name = "tsmiOpenInto";
            this.tsmiOpenInto.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.tsmiOpenInto.Size = new System.Drawing.Size(316, 22);
            this.tsmiOpenInto.Text = "Open image into existing document...";
            this.tsmiOpenInto.Click += new System.EventHandler(this.OpenIntoMI_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(313, 6);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Image = global::NORDENEX.Properties.Resources.save16;
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.tsmiSave.Size = new System.Drawing.Size(316, 22);
            this.tsmiSave.Text = "Save";
            this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
            // 
            // tsmiSaveAs
            // 
            this.tsmiSaveAs.Name = "tsmiSaveAs";
            this.tsmiSaveAs.Size = new System.Drawing.Size(316, 22);
            this.tsmiSaveAs.Text = "Save as...";
            this.tsmiSaveAs.Click += new System.EventHandler(this.tsmiSaveAs_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(313, 6);
            // 
            // tsmiExit
            // 
            this.tsmiExit.Name = "tsmiExit";
            this.tsmiExit.Size = new System.Drawing.Size(316, 22);
            this.tsmiExit.Text = "&Exit";
            this.tsmiExit.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // tsmiEdit
            // 
            this.tsmiEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiUndo,
            this.toolStripSeparator17,
            this.MIClearUndos,
            this.toolStripSeparator10,
            this.tsmiEditCopy,
            this.tsmiEditPaste,
            this.toolStripSeparator12,
            this.tsmiNewImageFromSelection,
            this.tsmiEditClearAlpha,
            this.tsmiCrop});
            this.tsmiEdit.Name = "tsmiEdit";
            this.tsmiEdit.Size = new System.Drawing.Size(39, 20);
            this.tsmiEdit.Text = "&Edit";
            this.tsmiEdit.DropDownOpened += new System.EventHandler(this.tsmiEdit_DropDownOpened);
            // 
            // tsmiUndo
            // 
            this.tsmiUndo.Name = "tsmiUndo";
            this.tsmiUndo.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
            this.tsmiUndo.Size = new System.Drawing.Size(248, 22);
            this.tsmiUndo.Text = "Undo";
            this.tsmiUndo.Click += new System.EventHandler(this.tsmiUndo_Click);
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            this.toolStripSeparator17.Size = new System.Drawing.Size(245, 6);
            // 
            // MIClearUndos
            // 
            this.MIClearUndos.Name = "MIClearUndos";
            this.MIClearUndos.Size = new System.Drawing.Size(248, 22);
            this.MIClearUndos.Text = "Clear undo history";
            this.MIClearUndos.Click += new System.EventHandler(this.MIClearUndos_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(245, 6);
            // 
            // tsmiEditCopy
            // 
            this.tsmiEditCopy.Name = "tsmiEditCopy";
            this.tsmiEditCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.tsmiEditCopy.Size = new System.Drawing.Size(248, 22);
            this.tsmiEditCopy.Text = "Copy";
            this.tsmiEditCopy.Click += new System.EventHandler(this.ModifierMI_Click);
            // 
            // tsmiEditPaste
            // 
            this.tsmiEditPaste.Name = "tsmiEditPaste";
            this.tsmiEditPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.tsmiEditPaste.Size = new System.Drawing.Size(248, 22);
            this.tsmiEditPaste.Text = "Paste";
            this.tsmiEditPaste.Click += new System.EventHandler(this.tsmiPaste_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(245, 6);
            // 
            // tsmiNewImageFromSelection
            // 
            this.tsmiNewImageFromSelection.Name = "tsmiNewImageFromSelection";
            this.tsmiNewImageFromSelection.Size = new System.Drawing.Size(248, 22);
            this.tsmiNewImageFromSelection.Text = "Create new image from selection";
            this.tsmiNewImageFromSelection.Click += new System.EventHandler(this.ModifierMI_Click);
            // 
            // tsmiEditClearAlpha
            // 
            this.tsmiEditClearAlpha.Name = "tsmiEditClearAlpha";
            this.tsmiEditClearAlpha.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.tsmiEditClearAlpha.Size = new System.Drawing.Size(248, 22);
            this.tsmiEditClearAlpha.Text = "Clear (alpha only)";
            this.tsmiEditClearAlpha.Click += new System.EventHandler(this.ModifierMI_Click);
            // 
            // tsmiCrop
            // 
            this.tsmiCrop.Name = "tsmiCrop";
            this.tsmiCrop.Size = new System.Drawing.Size(248, 22);
            this.tsmiCrop.Text = "Crop";
            this.tsmiCrop.Click += new System.EventHandler(this.ModifierMI_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSaveSelection,
            this.toolStripSeparator6,
            this.tsmiFeather,
            this.tsmiInvertSelection,
            this.tsmiDeselect,
            this.tsmiSelectAll,
            this.toolStripSeparator11,
            this.tsmiSelectionFromEquation,
            this.tsmiCreateSelectionFromChannel});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(67, 20);
            this.toolStripMenuItem1.Text = "&Selection";
            // 
            // tsmiSaveSelection
            // 
            this.tsmiSaveSelection.Image = global::NORDENEX.Properties.Resources.selectionObj16;
            this.tsmiSaveSelection.Name = "tsmiSaveSelection";
            this.tsmiSaveSelection.Size = new System.Drawing.Size(277, 22);
            this.tsmiSaveSelection.Text = "Save current selection to selections list";
            this.tsmiSaveSelection.Click += new System.EventHandler(this.ModifierMI_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(274, 6);
            // 
            // tsmiFeather
            // 
            this.tsmiFeather.Name = "tsmiFeather";
            this.tsmiFeather.Size = new System.Drawing.Size(277, 22);
            this.tsmiFeather.Text = "Feather";
            this.tsmiFeather.Click += new System.EventHandler(this.tsmiSelectorClick);
            // 
            // tsmiInvertSelection
            // 
            this.tsmiInvertSelection.Name = "tsmiInvertSelection";
            this.tsmiInvertSelection.Size = new System.Drawing.Size(277, 22);
            this.tsmiInvertSelection.Text = "Invert";
            this.tsmiInvertSelection.Click += new System.EventHandler(this.tsmiSelectorClick);
            // 
            // tsmiDeselect
            // 
            this.tsmiDeselect.Name = "tsmiDeselect";
            this.tsmiDeselect.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
            this.tsmiDeselect.Size = new System.Drawing.Size(277, 22);
            this.tsmiDeselect.Text = "Deselect";
            this.tsmiDeselect.Click += new System.EventHandler(this.tsmiSelectorClick);
            // 
            // tsmiSelectAll
            // 
            this.tsmiSelectAll.Name = "tsmiSelectAll";
            this.tsmiSelectAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.tsmiSelectAll.Size = new System.Drawing.Size(277, 22);
            this.tsmiSelectAll.Text = "Select all";
            this.tsmiSelectAll.Click += new System.EventHandler(this.tsmiSelectorClick);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(274, 6);
            // 
            // tsmiSelectionFromEquation
            // 
            this.tsmiSelectionFromEquation.Name = "tsmiSelectionFromEquation";
            this.tsmiSelectionFromEquation.Size = new System.Drawing.Size(277, 22);
            this.tsmiSelectionFromEquation.Text = "Selection from equation...";
            this.tsmiSelectionFromEquation.Click += new System.EventHandler(this.tsmiSelectorClick);
            // 
            // tsmiCreateSelectionFromChannel
            // 
            this.tsmiCreateSelectionFromChannel.Name = "tsmiCreateSelectionFromChannel";
            this.tsmiCreateSelectionFromChannel.Size = new System.Drawing.Size(277, 22);
            this.tsmiCreateSelectionFromChannel.Text = "Create selection from image channel...";
            this.tsmiCreateSelectionFromChannel.Click += new System.EventHandler(this.ModifierMI_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiPanelLayout,
            this.tssView1,
            this.tsmiShowBorder,
            this.tsmiShiftingBG,
            this.zoomToolStripMenuItem,
            this.toolStripSeparator8,
            this.tsmiOptions});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.viewToolStripMenuItem.Text = "&View";
            // 
            // tsmiPanelLayout
            // 
            this.tsmiPanelLayout.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiDefaultRPL,
            this.toolStripSeparator13,
            this.tsmiDefaultWithChannelsRPL,
            this.tsmiPrimaryWithPrimitiveRPL,
            this.tsmiPrimaryWithNMRPL,
            this.toolStripSeparator14,
            this.tsmiSplitRPL,
            this.tsmiSplitNMRPL});
            this.tsmiPanelLayout.Name = "tsmiPanelLayout";
            this.tsmiPanelLayout.Size = new System.Drawing.Size(182, 22);
            this.tsmiPanelLayout.Text = "Panel Layout";
            // 
            // tsmiDefaultRPL
            // 
            this.tsmiDefaultRPL.Name = "tsmiDefaultRPL";
            this.tsmiDefaultRPL.Size = new System.Drawing.Size(303, 22);
            this.tsmiDefaultRPL.Text = "Default";
            this.tsmiDefaultRPL.Click += new System.EventHandler(this.tsmiDefaultRPL_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(300, 6);
            // 
            // tsmiDefaultWithChannelsRPL
            // 
            this.tsmiDefaultWithChannelsRPL.Name = "tsmiDefaultWithChannelsRPL";
            this.tsmiDefaultWithChannelsRPL.Size = new System.Drawing.Size(303, 22);
            this.tsmiDefaultWithChannelsRPL.Text = "Main image with channel thumbnails panel";
            this.tsmiDefaultWithChannelsRPL.Click += new System.EventHandler(this.tsmiDefaultWithChannelsRPL_Click);
            // 
            // tsmiPrimaryWithPrimitiveRPL
            // 
            this.tsmiPrimaryWithPrimitiveRPL.Name = "tsmiPrimaryWithPrimitiveRPL";
            this.tsmiPrimaryWithPrimitiveRPL.Size = new System.Drawing.Size(303, 22);
            this.tsmiPrimaryWithPrimitiveRPL.Text = "Main image with 3D object panel";
            this.tsmiPrimaryWithPrimitiveRPL.Click += new System.EventHandler(this.tsmiPrimaryWithSphereRPL_Click);
            // 
            // tsmiPrimaryWithNMRPL
            // 
            this.tsmiPrimaryWithNMRPL.Name = "tsmiPrimaryWithNMRPL";
            this.tsmiPrimaryWithNMRPL.Size = new System.Drawing.Size(303, 22);
            this.tsmiPrimaryWithNMRPL.Text = "Main image with normal map panel";
            this.tsmiPrimaryWithNMRPL.Click += new System.EventHandler(this.tsmiPrimaryWithNMRPL_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(300, 6);
            // 
            // tsmiSplitRPL
            // 
            this.tsmiSplitRPL.Name = "tsmiSplitRPL";
            this.tsmiSplitRPL.Size = new System.Drawing.Size(303, 22);
            this.tsmiSplitRPL.Text = "Split, Main image | 3D object panel";
            this.tsmiSplitRPL.Click += new System.EventHandler(this.tsmiSplitRPL_Click);
            // 
            // tsmiSplitNMRPL
            // 
            this.tsmiSplitNMRPL.Name = "tsmiSplitNMRPL";
            this.tsmiSplitNMRPL.Size = new System.Drawing.Size(303, 22);
            this.tsmiSplitNMRPL.Text = "Split, Main image | normal map";
            this.tsmiSplitNMRPL.Click += new System.EventHandler(this.tsmiSplitNMRPL_Click);
            // 
            // tssView1
            // 
            this.tssView1.Name = "tssView1";
            this.tssView1.Size = new System.Drawing.Size(179, 6);
            // 
            // tsmiShowBorder
            // 
            this.tsmiShowBorder.Checked = true;
            this.tsmiShowBorder.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsmiShowBorder.Name = "tsmiShowBorder";
            this.tsmiShowBorder.Size = new System.Drawing.Size(182, 22);
            this.tsmiShowBorder.Text = "Image border";
            this.tsmiShowBorder.Click += new System.EventHandler(this.tsmiShowBorder_Click);
            // 
            // tsmiShiftingBG
            // 
            this.tsmiShiftingBG.Name = "tsmiShiftingBG";
            this.tsmiShiftingBG.Size = new System.Drawing.Size(182, 22);
            this.tsmiShiftingBG.Text = "Shifting background";
            this.tsmiShiftingBG.Click += new System.EventHandler(this.tsmiShiftingBG_Click);
            // 
            // zoomToolStripMenuItem
            // 
            this.zoomToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Zoom25MI,
            this.Zoom50MI,
            this.Zoom75MI,
            this.Zoom100MI,
            this.Zoom150MI,
            this.Zoom200MI,
            this.Zoom250MI,
            this.Zoom300MI,
            this.Zoom400MI,
            this.Zoom800MI});
            this.zoomToolStripMenuItem.Name = "zoomToolStripMenuItem";
            this.zoomToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.zoomToolStripMenuItem.Text = "Zoom";
            // 
            // Zoom25MI
            // 
            this.Zoom25MI.Name = "Zoom25MI";
            this.Zoom25MI.Size = new System.Drawing.Size(102, 22);
            this.Zoom25MI.Text = "25%";
            this.Zoom25MI.Click += new System.EventHandler(this.tsmiZoomClick);
            // 
            // Zoom50MI
            // 
            this.Zoom50MI.Name = "Zoom50MI";
            this.Zoom50MI.Size = new System.Drawing.Size(102, 22);
            this.Zoom50MI.Text = "50%";
            this.Zoom50MI.Click += new System.EventHandler(this.tsmiZoomClick);
            // 
            // Zoom75MI
            // 
            this.Zoom75MI.Name = "Zoom75MI";
            this.Zoom75MI.Size = new System.Drawing.Size(102, 22);
            this.Zoom75MI.Text = "75%";
            this.Zoom75MI.Click += new System.EventHandler(this.tsmiZoomClick);
            // 
            // Zoom100MI
            // 
            this.Zoom100MI.Name = "Zoom100MI";
            this.Zoom100MI.Size = new System.Drawing.Size(102, 22);
            this.Zoom100MI.Text = "100%";
            this.Zoom100MI.Click += new System.EventHandler(this.tsmiZoomClick);
            // 
            // Zoom150MI
            // 
            this.Zoom150MI.Name = "Zoom150MI";
            this.Zoom150MI.Size = new System.Drawing.Size(102, 22);
            this.Zoom150MI.Text = "150%";
            this.Zoom150MI.Click += new System.EventHandler(this.tsmiZoomClick);
            // 
            // Zoom200MI
            // 
            this.Zoom200MI.Name = "Zoom200MI";
            this.Zoom200MI.Size = new System.Drawing.Size(102, 22);
            this.Zoom200MI.Text = "200%";
            this.Zoom200MI.Click += new System.EventHandler(this.tsmiZoomClick);
            // 
            // Zoom250MI
            // 
            this.Zoom250MI.Name = "Zoom250MI";
            this.Zoom250MI.Size = new System.Drawing.Size(102, 22);
            this.Zoom250MI.Text = "250%";
            this.Zoom250MI.Click += new System.EventHandler(this.tsmiZoomClick);
            // 
            // Zoom300MI
            // 
            this.Zoom300MI.Name = "Zoom300MI";
            this.Zoom300MI.Size = new System.Drawing.Size(102, 22);
            this.Zoom300MI.Text = "300%";
            this.Zoom300MI.Click += new System.EventHandler(this.tsmiZoomClick);
            // 
            // Zoom400MI
            // 
            this.Zoom400MI.Name = "Zoom400MI";
            this.Zoom400MI.Size = new System.Drawing.Size(102, 22);
            this.Zoom400MI.Text = "400%";
            this.Zoom400MI.Click += new System.EventHandler(this.tsmiZoomClick);
            // 
            // Zoom800MI
            // 
            this.Zoom800MI.Name = "Zoom800MI";
            this.Zoom800MI.Size = new System.Drawing.Size(102, 22);
            this.Zoom800MI.Text = "800%";
            this.Zoom800MI.Click += new System.EventHandler(this.tsmiZoomClick);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(179, 6);
            this.toolStripSeparator8.Visible = false;
            // 
            // tsmiOptions
            // 
            this.tsmiOptions.Name = "tsmiOptions";
            this.tsmiOptions.Size = new System.Drawing.Size(182, 22);
            this.tsmiOptions.Text = "Options...";
            this.tsmiOptions.Click += new System.EventHandler(this.tsmiOptions_Click);
            // 
            // FrameMI
            // 
            this.FrameMI.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiChangeDelay,
            this.tsmiRename,
            this.tsmiReverseOrder,
            this.tsmiMakeSameSizePad,
            this.toolStripSeparator3,
            this.PasteNewMI,
            this.toolStripSeparator15,
            this.tsmiRenderTextFrame});
            this.FrameMI.Name = "FrameMI";
            this.FrameMI.Size = new System.Drawing.Size(52, 20);
            this.FrameMI.Text = "F&rame";
            this.FrameMI.DropDownOpening += new System.EventHandler(this.FrameMI_DropDownOpening);
            // 
            // tsmiChangeDelay
            // 
            this.tsmiChangeDelay.Name = "tsmiChangeDelay";
            this.tsmiChangeDelay.Size = new System.Drawing.Size(333, 22);
            this.tsmiChangeDelay.Text = "Change frame(s) animation delay...";
            this.tsmiChangeDelay.Click += new System.EventHandler(this.ModifierMI_Click);
            // 
            // tsmiRename
            // 
            this.tsmiRename.Name = "tsmiRename";
            this.tsmiRename.Size = new System.Drawing.Size(333, 22);
            this.tsmiRename.Text = "Rename...";
            this.tsmiRename.Click += new System.EventHandler(this.tsmiRename_Click);
            // 
            // tsmiReverseOrder
            // 
            this.tsmiReverseOrder.Name = "tsmiReverseOrder";
            this.tsmiReverseOrder.Size = new System.Drawing.Size(333, 22);
            this.tsmiReverseOrder.Text = "Reverse order of all frames";
            this.tsmiReverseOrder.Click += new System.EventHandler(this.tsmiReverseOrder_Click);
            // 
            // tsmiMakeSameSizePad
            // 
            this.tsmiMakeSameSizePad.Name = "tsmiMakeSameSizePad";
            this.tsmiMakeSameSizePad.Size = new System.Drawing.Size(333, 22);
            this.tsmiMakeSameSizePad.Text = "Make all frames the same size by adding padding";
            this.tsmiMakeSameSizePad.Click += new System.EventHandler(this.ModifierMI_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(330, 6);
            // 
            // PasteNewMI
            // 
            this.PasteNewMI.Name = "PasteNewMI";
            this.PasteNewMI.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.PasteNewMI.Size = new System.Drawing.Size(333, 22);
            this.PasteNewMI.Text = "Paste into new frame";
            this.PasteNewMI.Click += new System.EventHandler(this.tsmiPaste_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(330, 6);
            // 
            // tsmiRenderTextFrame
            // 
            this.tsmiRenderTextFrame.Name = "tsmiRenderTextFrame";
            this.tsmiRenderTextFrame.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.T)));
            this.tsmiRenderTextFrame.Size = new System.Drawing.Size(333, 22);
            this.tsmiRenderTextFrame.Text = "Render text to a new frame...";
            this.tsmiRenderTextFrame.Click += new System.EventHandler(this.ModifierMI_Click);
            // 
            // LayerMI
            // 
            this.LayerMI.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiMergeDown,
            this.toolStripSeparator7,
            this.ReverseOrderLMI,
            this.toolStripSeparator5,
            this.PasteNewLMI,
            this.toolStripSeparator16,
            this.tsmiRenderTextToLayer});
            this.LayerMI.Name = "LayerMI";
            this.LayerMI.Size = new System.Drawing.Size(47, 20);
            this.LayerMI.Text = "&Layer";
            this.LayerMI.Visible = false;
            // 
            // tsmiMergeDown
            // 
            this.tsmiMergeDown.Name = "tsmiMergeDown";
            this.tsmiMergeDown.Size = new System.Drawing.Size(302, 22);
            this.tsmiMergeDown.Text = "Merge down";
            this.tsmiMergeDown.Click += new System.EventHandler(this.ModifierMI_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(299, 6);
            // 
            // ReverseOrderLMI
            // 
            this.ReverseOrderLMI.Name = "ReverseOrderLMI";
            this.ReverseOrderLMI.Size = new System.Drawing.Size(302, 22);
            this.ReverseOrderLMI.Text = "Reverse order of all layers";
            this.ReverseOrderLMI.Click += new System.EventHandler(this.tsmiReverseOrder_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(299, 6);
            // 
            // PasteNewLMI
            // 
            this.PasteNewLMI.Name = "PasteNewLMI";
            this.PasteNewLMI.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.PasteNewLMI.Size = new System.Drawing.Size(302, 22);
            this.PasteNewLMI.Text = "Paste from clipboard into new layer";
            this.PasteNewLMI.Click += new System.EventHandler(this.tsmiPaste_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            this.toolStripSeparator16.Size = new System.Drawing.Size(299, 6);
            // 
            // tsmiRenderTextToLayer
            // 
            this.tsmiRenderTextToLayer.Name = "tsmiRenderTextToLayer";
            this.tsmiRenderTextToLayer.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.T)));
            this.tsmiRenderTextToLayer.Size = new System.Drawing.Size(302, 22);
            this.tsmiRenderTextToLayer.Text = "Render text to a new layer...";
            this.tsmiRenderTextToLayer.Click += new System.EventHandler(this.ModifierMI_Click);
            // 
            // tsmiModifiers
            // 
            this.tsmiModifiers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.alphaToolStripMenuItem,
            this.renderToolStripMenuItem,
            this.resizeToolStripMenuItem});
            this.tsmiModifiers.Name = "tsmiModifiers";
            this.tsmiModifiers.Size = new System.Drawing.Size(69, 20);
            this.tsmiModifiers.Text = "&Modifiers";
            // 
            // alphaToolStripMenuItem
            // 
            this.alphaToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiMakeOpaque});
            this.alphaToolStripMenuItem.Name = "alphaToolStripMenuItem";
            this.alphaToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.alphaToolStripMenuItem.Text = "Alpha";
            // 
            // tsmiMakeOpaque
            // 
            this.tsmiMakeOpaque.Name = "tsmiMakeOpaque";
            this.tsmiMakeOpaque.Size = new System.Drawing.Size(146, 22);
            this.tsmiMakeOpaque.Text = "Make opaque";
            this.tsmiMakeOpaque.Click += new System.EventHandler(this.ModifierMI_Click);
            // 
            // renderToolStripMenuItem
            // 
            this.renderToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmi3DGraph});
            this.renderToolStripMenuItem.Name = "renderToolStripMenuItem";
            this.renderToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.renderToolStripMenuItem.Text = "Render";
            // 
            // tsmi3DGraph
            // 
            this.tsmi3DGraph.Name = "tsmi3DGraph";
            this.tsmi3DGraph.Size = new System.Drawing.Size(132, 22);
            this.tsmi3DGraph.Text = "3D Graph...";
            this.tsmi3DGraph.Click += new System.EventHandler(this.ModifierMI_Click);
            // 
            // resizeToolStripMenuItem
            // 
            this.resizeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiCustomResize});
            this.resizeToolStripMenuItem.Name = "resizeToolStripMenuItem";
            this.resizeToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.resizeToolStripMenuItem.Text = "Resize";
            // 
            // tsmiCustomResize
            // 
            this.tsmiCustomResize.Name = "tsmiCustomResize";
            this.tsmiCustomResize.Size = new System.Drawing.Size(125, 22);
            this.tsmiCustomResize.Text = "Custom...";
            this.tsmiCustomResize.Click += new System.EventHandler(this.ModifierMI_Click);
            // 
            // miInformation
            // 
            this.miInformation.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiIsGrayscale,
            this.tsmiCountWhiteRegions});
            this.miInformation.Name = "miInformation";
            this.miInformation.Size = new System.Drawing.Size(82, 20);
            this.miInformation.Text = "&Information";
            // 
            // tsmiIsGrayscale
            // 
            this.tsmiIsGrayscale.Name = "tsmiIsGrayscale";
            this.tsmiIsGrayscale.Size = new System.Drawing.Size(426, 22);
            this.tsmiIsGrayscale.Text = "Check to see if image is grayscale";
            this.tsmiIsGrayscale.Click += new System.EventHandler(this.InfoPluginMI_Click);
            // 
            // tsmiCountWhiteRegions
            // 
            this.tsmiCountWhiteRegions.Name = "tsmiCountWhiteRegions";
            this.tsmiCountWhiteRegions.Size = new System.Drawing.Size(426, 22);
            this.tsmiCountWhiteRegions.Text = "Count number of contiguos pure-white (RGB(255,255,255)) regions";
            this.tsmiCountWhiteRegions.Click += new System.EventHandler(this.InfoPluginMI_Click);
            // 
            // WindowMI
            // 
            this.WindowMI.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiWindow_FramesLayers,
            this.tsmiHintsWindow});
            this.WindowMI.Name = "WindowMI";
            this.WindowMI.Size = new System.Drawing.Size(63, 20);
            this.WindowMI.Text = "&Window";
            this.WindowMI.DropDownOpening += new System.EventHandler(this.WindowMI_DropDownOpening);
            // 
            // tsmiWindow_FramesLayers
            // 
            this.tsmiWindow_FramesLayers.Checked = true;
            this.tsmiWindow_FramesLayers.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsmiWindow_FramesLayers.Name = "tsmiWindow_FramesLayers";
            this.tsmiWindow_FramesLayers.Size = new System.Drawing.Size(150, 22);
            this.tsmiWindow_FramesLayers.Text = "Frames/Layers";
            this.tsmiWindow_FramesLayers.Click += new System.EventHandler(this.tsmiWindow_FramesLayers_Click);
            // 
            // tsmiHintsWindow
            // 
            this.tsmiHintsWindow.Checked = true;
            this.tsmiHintsWindow.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsmiHintsWindow.Name = "tsmiHintsWindow";
            this.tsmiHintsWindow.Size = new System.Drawing.Size(150, 22);
            this.tsmiHintsWindow.Text = "Hints";
            this.tsmiHintsWindow.Click += new System.EventHandler(this.tsmiHintsWindow_Click);
            // 
            // tsmiAbout
            // 
            this.tsmiAbout.Name = "tsmiAbout";
            this.tsmiAbout.Size = new System.Drawing.Size(100, 20);
            this.tsmiAbout.Text = "&About / Credits";
            this.tsmiAbout.Click += new System.EventHandler(this.tsmiAbout_Click);
            // 
            // DebugMI
            // 
            this.DebugMI.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiShaderEditor});
            this.DebugMI.Name = "DebugMI";
            this.DebugMI.Size = new System.Drawing.Size(54, 20);
            this.DebugMI.Text = "Debug";
            this.DebugMI.Visible = false;
            // 
            // tsmiShaderEditor
            // 
            this.tsmiShaderEditor.Name = "tsmiShaderEditor";
            this.tsmiShaderEditor.Size = new System.Drawing.Size(144, 22);
            this.tsmiShaderEditor.Text = "Shader editor";
            this.tsmiShaderEditor.Click += new System.EventHandler(this.tsmiShaderEditor_Click);
            // 
            // tsmiDonate
            // 
            this.tsmiDonate.Name = "tsmiDonate";
            this.tsmiDonate.Size = new System.Drawing.Size(57, 20);
            this.tsmiDonate.Text = "Donate";
            this.tsmiDonate.Click += new System.EventHandler(this.tsmiDonate_Click);
            // 
            // RenderPanel
            // 
            this.RenderPanel.BackColor = System.Drawing.SystemColors.Control;
            this.RenderPanel.Location = new System.Drawing.Point(119, 104);
            this.RenderPanel.Margin = new System.Windows.Forms.Padding(0);
            this.RenderPanel.Name = "RenderPanel";
            this.RenderPanel.Size = new System.Drawing.Size(200, 100);
            this.RenderPanel.TabIndex = 3;
            this.RenderPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RenderPanel_MouseMove);
            this.RenderPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RenderPanel_MouseDown);
            this.RenderPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.RenderPanel_MouseUp);
            this.RenderPanel.MouseEnter += new System.EventHandler(this.FormControlMouseEnter);
            // 
            // sbVerticle
            // 
            this.sbVerticle.Location = new System.Drawing.Point(553, 138);
            this.sbVerticle.Name = "sbVerticle";
            this.sbVerticle.Size = new System.Drawing.Size(17, 180);
            this.sbVerticle.TabIndex = 4;
            this.sbVerticle.Scroll += new System.Windows.Forms.ScrollEventHandler(this.sbVerticle_Scroll);
            // 
            // ToolsStrip
            // 
            this.ToolsStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.ToolsStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbClr1,
            this.tsbClr2,
            this.tsbClr3,
            this.tsbClr4,
            this.toolStripSeparator9,
            this.tsbNoTool,
            this.tscbWorkingMode});
            this.ToolsStrip.Location = new System.Drawing.Point(0, 24);
            this.ToolsStrip.Name = "ToolsStrip";
            this.ToolsStrip.Size = new System.Drawing.Size(662, 31);
            this.ToolsStrip.TabIndex = 12;
            this.ToolsStrip.Text = "toolStrip1";
            this.ToolsStrip.MouseEnter += new System.EventHandler(this.FormControlMouseEnter);
            // 
            // tsbClr1
            // 
            this.tsbClr1.AutoSize = false;
            this.tsbClr1.BackColor = System.Drawing.Color.White;
            this.tsbClr1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbClr1.Image = ((System.Drawing.Image)(resources.GetObject("tsbClr1.Image")));
            this.tsbClr1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbClr1.Name = "tsbClr1";
            this.tsbClr1.Size = new System.Drawing.Size(12, 22);
            this.tsbClr1.Text = "1";
            this.tsbClr1.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.tsbClr1.ToolTipText = "Primary Color (click to change)";
            this.tsbClr1.Click += new System.EventHandler(this.ClrBtnClick);
            // 
            // tsbClr2
            // 
            this.tsbClr2.AutoSize = false;
            this.tsbClr2.BackColor = System.Drawing.Color.Black;
            this.tsbClr2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbClr2.ForeColor = System.Drawing.Color.White;
            this.tsbClr2.Image = ((System.Drawing.Image)(resources.GetObject("tsbClr2.Image")));
            this.tsbClr2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbClr2.Name = "tsbClr2";
            this.tsbClr2.Size = new System.Drawing.Size(12, 22);
            this.tsbClr2.Text = "2";
            this.tsbClr2.ToolTipText = "Secondary Color (click to change)";
            this.tsbClr2.Click += new System.EventHandler(this.ClrBtnClick);
            // 
            // tsbClr3
            // 
            this.tsbClr3.AutoSize = false;
            this.tsbClr3.BackColor = System.Drawing.Color.Red;
            this.tsbClr3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbClr3.ForeColor = System.Drawing.Color.Black;
            this.tsbClr3.Image = ((System.Drawing.Image)(resources.GetObject("tsbClr3.Image")));
            this.tsbClr3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbClr3.Name = "tsbClr3";
            this.tsbClr3.Size = new System.Drawing.Size(12, 22);
            this.tsbClr3.Text = "3";
            this.tsbClr3.ToolTipText = "Tertiary Color (click to change)";
            this.tsbClr3.Click += new System.EventHandler(this.ClrBtnClick);
            // 
            // tsbClr4
            // 
            this.tsbClr4.AutoSize = false;
            this.tsbClr4.BackColor = System.Drawing.Color.Blue;
            this.tsbClr4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbClr4.ForeColor = System.Drawing.Color.White;
            this.tsbClr4.Image = ((System.Drawing.Image)(resources.GetObject("tsbClr4.Image")));
            this.tsbClr4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbClr4.Name = "tsbClr4";
            this.tsbClr4.Size = new System.Drawing.Size(12, 22);
            this.tsbClr4.Text = "4";
            this.tsbClr4.ToolTipText = "Quaternary Color (click to change)";
            this.tsbClr4.Click += new System.EventHandler(this.ClrBtnClick);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(6, 39);
            // 
            // tsbNoTool
            // 
            this.tsbNoTool.Checked = true;
            this.tsbNoTool.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsbNoTool.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbNoTool.Image = global::NORDENEX.Properties.Resources.none24;
            this.tsbNoTool.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbNoTool.Name = "tsbNoTool";
            this.tsbNoTool.Size = new System.Drawing.Size(36, 36);
            this.tsbNoTool.Text = "No active drawing tool";
            this.tsbNoTool.Click += new System.EventHandler(this.ToolBtnClick);
            // 
            // tscbWorkingMode
            // 
            this.tscbWorkingMode.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tscbWorkingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tscbWorkingMode.Items.AddRange(new object[] {
            "Frames",
            "Layers"});
            this.tscbWorkingMode.Name = "tscbWorkingMode";
            this.tscbWorkingMode.Size = new System.Drawing.Size(121, 39);
            this.tscbWorkingMode.DropDownClosed += new System.EventHandler(this.tscbWorkingMode_DropDownClosed);
            // 
            // OpenDlg
            // 
            this.OpenDlg.Filter = "Jordan\'s Image Editor Files|*.nordenex|GIF Images|*.gif|JPEG Files|*.jpg;*.jfif;*.jpeg|PNG" +
    " Files (*.png)|*.png";
            this.OpenDlg.Multiselect = true;
            this.OpenDlg.Title = "Open";
            // 
            // RenderTimer
            // 
            this.RenderTimer.Interval = 30;
            this.RenderTimer.Tick += new System.EventHandler(this.RenderTimer_Tick);
            // 
            // SaveDlg
            // 
            this.SaveDlg.Filter = "Jordan\'s Image Editor Files|*.nordenex|PNG Files|*.png|GIF Files|*.gif|JPEG Files|*.jpg;" +
    "*.jpeg;*.jfif|Bitmap Files|*.bmp";
            // 
            // ToolToolStrip
            // 
            this.ToolToolStrip.Location = new System.Drawing.Point(0, 49);
            this.ToolToolStrip.Name = "ToolToolStrip";
            this.ToolToolStrip.Size = new System.Drawing.Size(607, 25);
            this.ToolToolStrip.TabIndex = 15;
            this.ToolToolStrip.Text = "toolStrip1";
            this.ToolToolStrip.Visible = false;
            // 
            // SBar
            // 
            this.SBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.SBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SBarLbl1,
            this.ClrStatusLbl,
            this.MemLbl});
            this.SBar.Location = new System.Drawing.Point(0, 420);
            this.SBar.Name = "SBar";
            this.SBar.Size = new System.Drawing.Size(662, 24);
            this.SBar.TabIndex = 16;
            this.SBar.Text = "Information status panel";
            // 
            // SBarLbl1
            // 
            this.SBarLbl1.Name = "SBarLbl1";
            this.SBarLbl1.Size = new System.Drawing.Size(431, 19);
            this.SBarLbl1.Spring = true;
            this.SBarLbl1.Text = "Ready...";
            this.SBarLbl1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ClrStatusLbl
            // 
            this.ClrStatusLbl.Name = "ClrStatusLbl";
            this.ClrStatusLbl.Size = new System.Drawing.Size(56, 19);
            this.ClrStatusLbl.Text = "(no pixel)";
            // 
            // MemLbl
            // 
            this.MemLbl.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.MemLbl.Name = "MemLbl";
            this.MemLbl.Size = new System.Drawing.Size(160, 19);
            this.MemLbl.Text = "Image Memory Usage: 0 MB";
            // 
            // sbHorizontal
            // 
            this.sbHorizontal.Location = new System.Drawing.Point(375, 335);
            this.sbHorizontal.Name = "sbHorizontal";
            this.sbHorizontal.Size = new System.Drawing.Size(175, 17);
            this.sbHorizontal.TabIndex = 17;
            this.sbHorizontal.Scroll += new System.Windows.Forms.ScrollEventHandler(this.sbHorizontal_Scroll);
            // 
            // pnlCorner
            // 
            this.pnlCorner.BackColor = System.Drawing.SystemColors.Control;
            this.pnlCorner.Location = new System.Drawing.Point(553, 335);
            this.pnlCorner.Name = "pnlCorner";
            this.pnlCorner.Size = new System.Drawing.Size(17, 17);
            this.pnlCorner.TabIndex = 19;
            // 
            // MainForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(662, 444);
            this.Controls.Add(this.pnlCorner);
            this.Controls.Add(this.ProgBar);
            this.Controls.Add(this.sbVerticle);
            this.Controls.Add(this.sbHorizontal);
            this.Controls.Add(this.ToolToolStrip);
            this.Controls.Add(this.SBar);
            this.Controls.Add(this.ToolsStrip);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.RenderPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(200, 200);
            this.Name = "MainForm";
            this.Text = "NORDENEX";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.MouseEnter += new System.EventHandler(this.FormControlMouseEnter);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnterOrOver);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnterOrOver);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ToolsStrip.ResumeLayout(false);
            this.ToolsStrip.PerformLayout();
            this.SBar.ResumeLayout(false);
            this.SBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ProgressBar ProgBar;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiOpenInto;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tsmiSaveAs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem tsmiExit;
        private System.Windows.Forms.ToolStripMenuItem tsmiEdit;
        private System.Windows.Forms.ToolStripMenuItem tsmiUndo;
        private System.Windows.Forms.ToolStripMenuItem tsmiEditPaste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem MIClearUndos;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiShowBorder;
        private System.Windows.Forms.ToolStripMenuItem tsmiShiftingBG;
        private System.Windows.Forms.ToolStripMenuItem zoomToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem Zoom25MI;
        private System.Windows.Forms.ToolStripMenuItem Zoom50MI;
        private System.Windows.Forms.ToolStripMenuItem Zoom75MI;
        private System.Windows.Forms.ToolStripMenuItem Zoom100MI;
        private System.Windows.Forms.ToolStripMenuItem Zoom150MI;
        private System.Windows.Forms.ToolStripMenuItem Zoom200MI;
        private System.Windows.Forms.ToolStripMenuItem Zoom250MI;
        private System.Windows.Forms.ToolStripMenuItem Zoom300MI;
        private System.Windows.Forms.ToolStripMenuItem Zoom400MI;
        private System.Windows.Forms.ToolStripMenuItem Zoom800MI;
        private System.Windows.Forms.ToolStripMenuItem tsmiOptions;
        private System.Windows.Forms.ToolStripMenuItem FrameMI;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeDelay;
        private System.Windows.Forms.ToolStripMenuItem tsmiReverseOrder;
        private System.Windows.Forms.ToolStripMenuItem tsmiMakeSameSizePad;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem PasteNewMI;
        private System.Windows.Forms.ToolStripMenuItem tsmiModifiers;
        private System.Windows.Forms.ToolStripMenuItem LayerMI;
        private System.Windows.Forms.ToolStripMenuItem tsmiMergeDown;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem ReverseOrderLMI;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem PasteNewLMI;
        private System.Windows.Forms.ToolStripMenuItem miInformation;
        private System.Windows.Forms.ToolStripMenuItem WindowMI;
        private System.Windows.Forms.ToolStripMenuItem tsmiWindow_FramesLayers;
        private System.Windows.Forms.ToolStripMenuItem DebugMI;
        private System.Windows.Forms.ToolStripMenuItem tsmiShaderEditor;
        private System.Windows.Forms.Panel RenderPanel;
        private System.Windows.Forms.VScrollBar sbVerticle;
        private System.Windows.Forms.ToolStrip ToolsStrip;
        private System.Windows.Forms.ToolStripButton tsbClr1;
        private System.Windows.Forms.ToolStripButton tsbClr2;
        private System.Windows.Forms.ToolStripButton tsbClr3;
        private System.Windows.Forms.ToolStripButton tsbClr4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.OpenFileDialog OpenDlg;
        private System.Windows.Forms.Timer RenderTimer;
        private System.Windows.Forms.SaveFileDialog SaveDlg;
        private System.Windows.Forms.ToolStrip ToolToolStrip;
        private System.Windows.Forms.StatusStrip SBar;
        private System.Windows.Forms.ToolStripStatusLabel SBarLbl1;
        private System.Windows.Forms.ToolStripStatusLabel ClrStatusLbl;
        private System.Windows.Forms.ToolStripStatusLabel MemLbl;
        private System.Windows.Forms.HScrollBar sbHorizontal;
        private System.Windows.Forms.Panel pnlCorner;
        private System.Windows.Forms.ToolStripButton tsbNoTool;
        private System.Windows.Forms.ToolStripMenuItem tsmiRename;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripComboBox tscbWorkingMode;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tsmiFeather;
        private System.Windows.Forms.ToolStripMenuItem tsmiInvertSelection;
        private System.Windows.Forms.ToolStripMenuItem tsmiDeselect;
        private System.Windows.Forms.ToolStripMenuItem tsmiSelectAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem tsmiSelectionFromEquation;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripMenuItem tsmiNewImageFromSelection;
        private System.Windows.Forms.ToolStripMenuItem tsmiEditClearAlpha;
        private System.Windows.Forms.ToolStripMenuItem alphaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiMakeOpaque;
        private System.Windows.Forms.ToolStripMenuItem resizeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiCustomResize;
        private System.Windows.Forms.ToolStripMenuItem tsmiCountWhiteRegions;
        private System.Windows.Forms.ToolStripMenuItem tsmiIsGrayscale;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
        private System.Windows.Forms.ToolStripMenuItem tsmiCrop;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripMenuItem tsmiRenderTextFrame;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
        private System.Windows.Forms.ToolStripMenuItem tsmiRenderTextToLayer;
        private System.Windows.Forms.ToolStripMenuItem tsmiAbout;
        private System.Windows.Forms.ToolStripMenuItem tsmiPanelLayout;
        private System.Windows.Forms.ToolStripMenuItem tsmiDefaultRPL;
        private System.Windows.Forms.ToolStripMenuItem tsmiDefaultWithChannelsRPL;
        private System.Windows.Forms.ToolStripSeparator tssView1;
        private System.Windows.Forms.ToolStripMenuItem tsmiPrimaryWithPrimitiveRPL;
        private System.Windows.Forms.ToolStripMenuItem tsmiPrimaryWithNMRPL;
        private System.Windows.Forms.ToolStripMenuItem tsmiSplitRPL;
        private System.Windows.Forms.ToolStripMenuItem tsmiSplitNMRPL;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
        private System.Windows.Forms.ToolStripMenuItem tsmiEditCopy;
        private System.Windows.Forms.ToolStripMenuItem renderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmi3DGraph;
        private System.Windows.Forms.ToolStripMenuItem tsmiDonate;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddNewBlankImage;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem tsmiCreateSelectionFromChannel;
        private System.Windows.Forms.ToolStripMenuItem tsmiSaveSelection;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem tsmiHintsWindow;
    }
}
