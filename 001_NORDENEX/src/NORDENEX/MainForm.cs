/*
 * Main window of a layered/animated image editor that owns the document list, the tool strip, the
 * menus and the render loop, and routes user input to the active render-panel layout. On load it
 * creates the rendering system and one document, then scans the startup folder for plugin
 * assemblies that add tools, modifiers, file types and information items. A 30 ms timer redraws
 * the document through the active layout. Long operations (loading, saving, CPU modifiers) call
 * Lock, run on a worker thread, and return to the UI thread through Invoke on UnlockDelegate.
 * Every handler works on docs[m_docIndex], so docs must exist before any of them run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NORDENEX;
using NORDENEX.Base;
using NORDENEX.Delegates;
using NORDENEX.NORDENEXCursors;
using NORDENEX.Forms;
using NORDENEX.Info;
using NORDENEX.Modifiers;
using NORDENEX.Properties;
using DorvoTor;

namespace NORDENEX {
    public partial class MainForm : Form {
        /// <summary>
        /// Visibility of the Frames/Layers list window captured before it is hidden; Unlock
        /// restores the window from this value.
        /// </summary>
        bool LFWasVisible;
        bool Locked = false;
        /// <summary>
        /// Set while RenderOptionsScrollChange writes scrollbar values, so the Scroll handlers do
        /// not copy those values back into m_ro.
        /// </summary>
        bool m_progScroll = false;
        bool WantActionKill = false;
        IPreferenceSystem m_prefs;
        /// <summary>
        /// When true, saves run synchronously on the calling thread; set during FormClosing so a
        /// save finishes before the renderer shuts down.
        /// </summary>
        bool m_disableThreads = false;

        /// <summary>
        /// Null until MainForm_Load succeeds; Resize and FormClosing test it to detect a form whose
        /// startup never completed.
        /// </summary>
        List<Document> docs = null;
        int m_docIndex = 0;
        NORDENEXListForm m_lf;
        HintsForm m_hintsForm = null;
        OptionsForm m_optForm;
        List<Plugin> Plugins;
        RenderingSystem renderingSystem;
        /// <summary>
        /// Rolling buffer of the last five key characters, used to reveal the hidden Debug menu.
        /// </summary>
        string UserTypedKeys = string.Empty;
        /// <summary>
        /// Layout that draws and takes mouse input; m_defaultLayout keeps the first
        /// DefaultRPLayout, so other layouts can reuse its panel and Layers mode can switch back to
        /// it.
        /// </summary>
        RenderPanelLayout m_activeLayout = null;
        RenderPanelLayout m_defaultLayout = null;
        /// <summary>
        /// Invoked with a bool from worker threads to run Unlock on the UI thread; the bool decides
        /// whether FullUpdate runs.
        /// </summary>
        public NORDENEXUnlockDelegate UnlockDelegate;
        /// <summary>
        /// Zoom, scroll, border and background options shared with whichever layout is active;
        /// scroll changes made inside it call back into RenderOptionsScrollChange.
        /// </summary>
        RenderOptions m_ro;

        /// <summary>
        /// Builds the controls, sets the render option defaults and attaches modifier, information
        /// and selector objects to the built-in menu items through their Tag, which the shared
        /// click handlers read back.
        /// </summary>
        public MainForm() {
            InitializeComponent();
            Text = NORDENEXApplication.Name;

            m_docIndex = 0;

            //Locked is true while an operation is in progress
            Locked = false;
            //WantActionKill is true if the escape key has been pressed to abort an operation
            WantActionKill = false;
            UserTypedKeys = string.Empty;
            m_disableThreads = false;

            m_activeLayout = null;
            m_defaultLayout = null;

            //Prevent scrollbar bouncing
            m_progScroll = false;

            docs = null;

            m_prefs = new AppFilePreferenceWriter();

            m_ro = new RenderOptions(new NORDENEXNotifyEvent(RenderOptionsScrollChange));
            m_ro.ClearColor = RenderPanel.BackColor;
            m_ro.ShiftBackground = false;
            m_ro.ShowBorder = true;
            m_ro.Zoom = 1.0f;

            UnlockDelegate = new NORDENEXUnlockDelegate(Unlock);

            m_optForm = new OptionsForm();
            // A stored preference can make the Layers menu visible next to Frames; an unparsable
            // value leaves temp false, so the menu stays hidden.
            if (!string.IsNullOrEmpty(m_prefs.Get("AlwaysShowLayersMenu"))) {
                bool temp = false;
                bool.TryParse(m_prefs.Get("AlwaysShowLayersMenu"), out temp);
                m_optForm.LayersWithFramesOpt = temp;
                if (temp == true)
                    LayerMI.Visible = true;
            }

            // InitMPTag gives each modifier the form and a progress callback before storing it in
            // the item's Tag for ModifierMI_Click.
            InitMPTag(tsmiChangeDelay, new ChangeDelay());
            InitMPTag(tsmi3DGraph, new NORDENEX.RenderingModifiers.Graph3D());
            InitMPTag(tsmiEditCopy, new CopyToClipboard());
            InitMPTag(tsmiMergeDown, new MergeDown());
            InitMPTag(tsmiNewImageFromSelection, new NewFromSelection());
            InitMPTag(tsmiMakeSameSizePad, new MakeSameSizePad());
            InitMPTag(tsmiCrop, new Crop());
            InitMPTag(tsmiEditClearAlpha, new ClearAlpha());
            InitMPTag(tsmiMakeOpaque, new OpaqueAlpha());
            InitMPTag(tsmiCustomResize, new NORDENEX.Modifiers.ResizeCustom());

            InitIPTag(tsmiCountWhiteRegions, new ContigWhiteCount());
            InitIPTag(tsmiIsGrayscale, new IsGrayscale());

            // Both text-rendering menu items share one AddText instance, so options set through
            // one item are seen by the other.
            InitMPTag(tsmiRenderTextFrame, new NORDENEX.Modifiers.AddText());
            InitMPTag(tsmiRenderTextToLayer, (Modifier)tsmiRenderTextFrame.Tag);

            // Selector tags are read by tsmiSelectorClick; they need no form or progress wiring
            // because that handler passes SetProgress directly.
            tsmiInvertSelection.Tag = new NORDENEX.Selectors.Invert();
            tsmiFeather.Tag = new NORDENEX.Selectors.Feather();
            tsmiSelectAll.Tag = new NORDENEX.Selectors.SelectAll();
            tsmiSelectionFromEquation.Tag = new NORDENEX.Selectors.FromEquation();
            tsmiDeselect.Tag = new NORDENEX.Selectors.Deselect();

            tsmiAddNewBlankImage.Tag = new AddNewSolidImage();
        }

        /// <summary>
        /// Returns the Tag of the first checked tool-strip button whose Tag is a Tool, or null; the
        /// "no tool" button has no Tag, so checking it yields null.
        /// </summary>
        private Tool ActiveTool {
            get {
                for (int i = 0; i < ToolsStrip.Items.Count; i++) {
                    if (ToolsStrip.Items[i] is ToolStripButton) {
                        ToolStripButton tsb = (ToolStripButton)ToolsStrip.Items[i];
                        if (tsb.Checked && tsb.Tag is NORDENEX.Base.Tool) {
                            return (Tool)tsb.Tag;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Lets the user pick a new colour for one of the four colour buttons, then copies all four
        /// button colours into the active document's ToolColors as ARGB values.
        /// </summary>
        private void ClrBtnClick(object sender, EventArgs e) {
            using (ColorDialog ncd = new ColorDialog()) {
                if (ncd.ShowDialog() != DialogResult.OK) {
                    return;
                }

                ToolStripButton tsb = (ToolStripButton)sender;

                tsb.BackColor = ncd.Color;

                int rgbBack, red, green, blue, BlackScore;
                rgbBack = ncd.Color.ToArgb();
                blue = rgbBack & 0x000000FF;
                green = (rgbBack & 0x0000FF00) >> 8;
                red = (rgbBack & 0x00FF0000) >> 16;
                // Chooses readable text: the sum of R, G and B runs from 0 to 765, and above 382
                // (about half) the label is black. For example yellow gives 255+255+0=510, so
                // black text; dark blue 0+0+128=128 gets white text.
                BlackScore = red + green + blue;
                if (BlackScore > 382)
                    tsb.ForeColor = Color.Black;
                else
                    tsb.ForeColor = Color.White;

                docs[m_docIndex].ToolColors[0] = (uint)tsbClr1.BackColor.ToArgb();
                docs[m_docIndex].ToolColors[1] = (uint)tsbClr2.BackColor.ToArgb();
                docs[m_docIndex].ToolColors[2] = (uint)tsbClr3.BackColor.ToArgb();
                docs[m_docIndex].ToolColors[3] = (uint)tsbClr4.BackColor.ToArgb();
            }
        }

        //Used when sort order has changed (reverse order)
        public void DocumentIndicesUpdated(bool resetScroll) {
            // Rebuilds render state and redraws after the image order changes; returns early when
            // no image is selected.
            int index = docs[m_docIndex].FirstSelectedIndex;

            if (-1 == index) {
                return;
            }

            renderingSystem.InitState(ActiveTool, docs[m_docIndex]);

            if (ActiveTool != null) {
                // Activate is repeated so the tool picks up the reordered document.
                ActiveTool.Activate(this);
            }

            UpdateImg(index, resetScroll);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Returns the first plugin file type, in load order, that claims the extension for saving,
        /// or null when no plugin does.
        /// </summary>
        private FileType FindPluginThatSaves(string FileExtension) {
            for (int i = 0; i < Plugins.Count; i++) {
                for (int j = 0; j < Plugins[i].TypeItems.Count; j++) {
                    if (Plugins[i].TypeItems[j].SupportsExtensionSave(FileExtension)) {
                        return Plugins[i].TypeItems[j];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the scrollbar ranges from the zoomed image size, allowing scrolling the full scaled
        /// size in both directions. For example a 400 px wide frame at 1.5 zoom gives 600, so the
        /// horizontal range is -600 to 600.
        /// </summary>
        private void FixScrollBars(bool resetPositions) {
            Rectangle workingArea = new Rectangle(0, 0, 0, 0);

            workingArea.Height = sbHorizontal.Top - ToolsStrip.Bottom - 1;
            workingArea.Width = sbVerticle.Left;

            int imgIndex = docs[m_docIndex].FirstSelectedIndex;
            int hscrollvalue = sbHorizontal.Value;
            int vscrollvalue = sbVerticle.Value;

            // Resetting also zeroes the scroll offsets in m_ro, so the view recentres along with
            // the bars.
            if (resetPositions) {
                sbHorizontal.Value = 0;
                sbVerticle.Value = 0;

                m_ro.VScroll = 0;
                m_ro.HScroll = 0;
            }

            // With no selected image the bars are zeroed and disabled, and the range is left as it
            // was.
            if (imgIndex < 0) {
                sbHorizontal.Value = 0;
                sbVerticle.Value = 0;
                sbHorizontal.Minimum = 0;
                sbVerticle.Minimum = 0;
                sbHorizontal.Enabled = false;
                sbVerticle.Enabled = false;

                return;
            }

            int imgWidth, imgHeight;

            // In Layers mode all layers are drawn together, so the largest layer size sets the
            // range; in Frames mode only the selected frame counts.
            if (docs[m_docIndex].WorkingMode == Document.eWorkingMode.Layers) {
                imgWidth = docs[m_docIndex].Images.GetLargestWidth();
                imgHeight = docs[m_docIndex].Images.GetLargestHeight();
            } else {
                imgWidth = docs[m_docIndex].Images.GetWidth(imgIndex);
                imgHeight = docs[m_docIndex].Images.GetHeight(imgIndex);
            }

            int scaledImgWidth = (int)(m_ro.Zoom * imgWidth);
            int scaledImgHeight = (int)(m_ro.Zoom * imgHeight);

            sbVerticle.Maximum = scaledImgHeight;
            sbVerticle.Minimum = -scaledImgHeight;
            sbVerticle.Enabled = true;

            sbHorizontal.Maximum = scaledImgWidth;
            sbHorizontal.Minimum = -scaledImgWidth;
            sbHorizontal.Enabled = true;
        }

        /// <summary>
        /// Focusing the form on mouse enter keeps keyboard input (Escape to abort, shortcuts) going
        /// to this form, which has KeyPreview on.
        /// </summary>
        private void FormControlMouseEnter(object sender, EventArgs e) {
            this.Focus();
        }

        /// <summary>
        /// Rename applies to a single image, so it is enabled only when exactly one image is
        /// selected.
        /// </summary>
        private void FrameMI_DropDownOpening(object sender, EventArgs e) {
            int selCount = docs[m_docIndex].SelectedImageIndices.Count;

            if (selCount > 1 || selCount <= 0) {
                tsmiRename.Enabled = false;
            } else {
                tsmiRename.Enabled = true;
            }
        }

        //This method should be called when the image selection has changed
        public void FullUpdate() {
            // Refreshes everything that depends on the image selection or working mode: the
            // displayed image, which tool buttons are enabled, the selection overlay, the list
            // window and the status bar.
            int imgIndex = docs[m_docIndex].FirstSelectedIndex;

            UpdateImg(imgIndex, true);

            // Items 0 to 4 are the four colour buttons and a separator, so tool buttons start at
            // index 5.
            for (int i = 5; i < ToolsStrip.Items.Count; i++) {
                if (ToolsStrip.Items[i].Tag is DrawingTool) {
                    DrawingTool tool = (DrawingTool)ToolsStrip.Items[i].Tag;

                    if (docs[m_docIndex].WorkingMode == Document.eWorkingMode.Layers) {
                        ToolsStrip.Items[i].Enabled = tool.WorksInLayersMode;
                    } else {
                        ToolsStrip.Items[i].Enabled = tool.WorksInFramesMode;
                    }
                }
            }

            // In Layers mode every layer is padded to a common size before the selection is
            // refreshed.
            if (docs[m_docIndex].WorkingMode == Document.eWorkingMode.Layers) {
                docs[m_docIndex].Images.AutoResizePadAll();
            }

            renderingSystem.UpdateSelection(docs[m_docIndex]);
            m_lf.UpdateList();
            UpdateSBar();
        }

        public ToolStripStatusLabel GetClrStatusLabel() {
            return ClrStatusLbl;
        }

        /// <summary>
        /// Returns the drawing area between the lowest visible top strip and the status bar, less
        /// the vertical scrollbar width when it is shown. Mouse handlers and the renderer both use
        /// it, so both see the same area.
        /// </summary>
        private RectangleF GetWorkingArea() {
            RectangleF wa;
            wa = new RectangleF();
            wa.X = 0;
            wa.Y = 0;

            int toptoolstrip = ToolToolStrip.Visible ? ToolToolStrip.Bottom : ToolsStrip.Bottom;
            wa.Width = this.ClientRectangle.Width;
            if (sbVerticle.Visible) {
                wa.Width -= sbVerticle.Width;
            }
            wa.Height = SBar.Top - toptoolstrip;

            return wa;
        }

        public ScrollBar HorizontalScrollBar {
            get { return sbHorizontal; }
        }

        /// <summary>
        /// Runs the information plugin stored in the clicked item's Tag against the active
        /// document; nothing happens when no image is selected.
        /// </summary>
        private void InfoPluginMI_Click(object sender, EventArgs e) {
            if (docs[m_docIndex].FirstSelectedIndex < 0) {
                return;
            }

            Information mp = (Information)((ToolStripMenuItem)sender).Tag;

            if (mp == null) {
                return;
            }

            mp.Execute(docs[m_docIndex], this);
            // Progress may have been shown by the plugin through its OnProgress callback, so the
            // bar is hidden afterwards.
            this.ProgBar.Visible = false;

            return;
        }

        /// <summary>
        /// Appends a button for the tool to the tool strip, enabled only when the tool supports the
        /// document's current working mode; ToolBtnClick later reads the tool back from the Tag.
        /// </summary>
        private void InitBtnForTool(Tool tool) {
            ToolStripButton tsb = new ToolStripButton();
            tsb.Image = tool.Icon;
            tsb.Tag = tool;
            tsb.ToolTipText = tool.HintString;
            tsb.Click += new System.EventHandler(this.ToolBtnClick);
            if (docs[m_docIndex].WorkingMode == Document.eWorkingMode.Frames) {
                tsb.Enabled = tool.WorksInFramesMode;
            } else if (docs[m_docIndex].WorkingMode == Document.eWorkingMode.Layers) {
                tsb.Enabled = tool.WorksInLayersMode;
            }
            ToolsStrip.Items.Add(tsb);
        }

        private void InitButtonsForPlugins(List<Plugin> Plugins) {
            for (int i = 0; i < Plugins.Count; i++) {
                for (int j = 0; j < Plugins[i].ToolItems.Count; j++) {
                    InitBtnForTool(Plugins[i].ToolItems[j]);
                }
            }
        }

        /// <summary>
        /// Information plugins report progress through SetProgressCrossThread, which uses Invoke
        /// and so works from the UI thread or a worker thread.
        /// </summary>
        private void InitIPTag(ToolStripMenuItem tsmi, Information ip) {
            ip.AppName = NORDENEXApplication.Name;
            ip.OnProgress = new NORDENEXProgressUpdate(this.SetProgressCrossThread);
            tsmi.Tag = ip;
        }

        private void InitMPTag(ToolStripMenuItem tsmi, Modifier mp) {
            mp.AppForm = this;
            mp.OnProgress = new NORDENEXProgressUpdate(this.SetProgressCrossThread);
            tsmi.Tag = mp;
        }

        /// <summary>
        /// Tries the document's own loader first. Only an UnknownType result falls through to
        /// plugin file types, chosen by the text from the last dot, for example ".tga" from
        /// "a.b.tga"; any other result, success or failure, is returned as is.
        /// </summary>
        private NORDENEXReturnCode LoadByFileName(string FileName, FileType.LoadSaveFlags flags) {
            NORDENEXReturnCode eRC = docs[m_docIndex].Images.LoadFromFile(FileName);
            if (eRC == NORDENEXReturnCode.Success) {
                return eRC;
            } else if (eRC != NORDENEXReturnCode.UnknownType) {
                return eRC;
            }

            int DotIndex = FileName.LastIndexOf('.');
            string Ext = string.Empty;
            if (DotIndex >= 0) {
                Ext = FileName.Substring(DotIndex);
            }

            Control.CheckForIllegalCrossThreadCalls = false;

            // The first plugin type that accepts the extension loads the file, and its result is
            // returned directly.
            for (int i = 0; i < Plugins.Count; i++) {
                for (int j = 0; j < Plugins[i].TypeItems.Count; j++) {
                    if (Plugins[i].TypeItems[j].SupportsExtensionOpen(Ext))
                        return Plugins[i].TypeItems[j].LoadFromFile(FileName, docs[m_docIndex], this, flags);
                }
            }

            Control.CheckForIllegalCrossThreadCalls = true;
            return NORDENEXReturnCode.UnknownType;
        }

        /// <summary>
        /// Locks the UI, shows the progress bar and starts a worker thread running LoadByFNsProc;
        /// the UI comes back when that thread invokes UnlockDelegate with true.
        /// </summary>
        private void LoadByFileNames(string[] fileNames) {
            PrepareForThreadAction();

            if (fileNames.Length == 1) {
                SBarLbl1.Text = "Loading file...";
            } else {
                SBarLbl1.Text = "Loading files, press Esc to abort...";
            }

            ParameterizedThreadStart pts = new ParameterizedThreadStart(LoadByFNsProc);
            Thread thd = new Thread(pts);
            thd.Start(fileNames);
        }

        /// <summary>
        /// Worker-thread body that loads each file into the active document, reports progress and
        /// honours Escape. When anything loaded it records undo steps, then unlocks the UI with a
        /// full update.
        /// </summary>
        private void LoadByFNsProc(object objparam) {
            int FilesLoaded = 0; int i;
            int OldCount = docs[m_docIndex].Images.Count;
            Document Doc = docs[m_docIndex];
            FileType.LoadSaveFlags flags = FileType.LoadSaveFlags.None;

            string[] FNs = (string[])objparam;

            WantActionKill = false;
            for (i = 0; i < FNs.Length; i++) {
                if (NORDENEXReturnCode.Success == LoadByFileName(FNs[i], flags)) {
                    FilesLoaded++;
                }

                //Update progress
                float percent = (float)i / (float)FNs.Length;
                object[] Parameters = new object[] { percent };
                this.Invoke(new NORDENEXProgressUpdate(SetProgress), Parameters);

                // Escape while Locked sets WantActionKill; setting i to the length ends the loop
                // after the current file.
                if (WantActionKill) {
                    i = FNs.Length;
                    WantActionKill = false;
                }

                // Only the first file may prompt the user; later files load with NoPrompt.
                flags = FileType.LoadSaveFlags.NoPrompt;
            }

            //If anything was loaded, prepare an undo step
            if (FilesLoaded > 0) {
                // One grouped undo step removes the newly added range, for example indices 3 to 5
                // when the document had 3 images and now has 6.
                string UndoItemTxt = "Undo opening image" + (FilesLoaded > 1 ? "s" : "");
                Doc.BeginUndoAdd();
                Doc.Undos.Add(new Undos.DeleteImageRange(UndoItemTxt, OldCount, Doc.Images.Count - 1));

                //Were any of the images resized or cropped to fit the working size?
                if (!Doc.Images.AllSameSize) {
                    Size sz = Doc.Images.LargestImageDimensions;
                    for (i = 0; i < Doc.Images.Count; i++) {
                        Size img = Doc.Images.GetSize(i);
                        if (!img.Equals(sz)) {
                            Doc.Undos.Add(new Undos.ResizeCrop(UndoItemTxt, i, img.Width, img.Height));
                        }
                    }
                }

                Doc.EndUndoAdd();
            }

            object[] objs = new object[] { true };
            this.Invoke(UnlockDelegate, objs);
        }

        /// <summary>
        /// Loads every DLL in the startup folder and sorts its exported types by base class into
        /// tools, selection tools, modifiers, file types and information items. Each gets wired to
        /// this form, and menu items or dialog filters are added. This needs docs, m_hintsForm and
        /// renderingSystem to exist already, which MainForm_Load sets up first.
        /// </summary>
        private void LoadPlugins() {
            Assembly ass;
            string FilenameListSuffix;
            string AppPath = System.Windows.Forms.Application.StartupPath;
            string[] dlls = Directory.GetFiles(AppPath, "*.dll");
            for (int i = 0; i < dlls.Length; i++) {
                try {
                    ass = System.Reflection.Assembly.LoadFile(dlls[i]);
                } catch (FileLoadException) {
                    continue;
                } catch (FileNotFoundException) {
                    continue;
                } catch (BadImageFormatException) {
                    continue;
                }

                Plugin tp = new Plugin(ass);

                foreach (Type t in ass.GetTypes()) {
                    if (t.IsSubclassOf(typeof(NORDENEX.Base.DrawingTool))) {
                        DrawingTool dt;
                        dt = (DrawingTool)ass.CreateInstance(t.FullName);
                        dt.AppName = NORDENEXApplication.Name;
                        dt.Init(this);
                        // Drawing tools get the document's compositor for blending.
                        dt.blender = docs[m_docIndex].Images.GetCompositor();
                        dt.SetRenderedCursor = new NORDENEXSetRenderedCursor(this.SetRenderedCursor);
                        tp.ToolItems.Add(dt);

                        // Usage hints are keyed by tool name, so ToolBtnClick can later show them
                        // with ShowHintsFor.
                        string[] hints = dt.GetUsageHintStrings();
                        if (hints != null && hints.Length > 0) {
                            m_hintsForm.AddHints(dt.Name, hints);
                        }
                    } else if (t.IsSubclassOf(typeof(NORDENEX.Base.SelectionTool))) {
                        SelectionTool st;
                        st = (SelectionTool)ass.CreateInstance(t.FullName);
                        st.AppName = NORDENEXApplication.Name;
                        st.Init(this);
                        st.SetRenderedCursor = new NORDENEXSetRenderedCursor(this.SetRenderedCursor);
                        tp.ToolItems.Add(st);

                        string[] hints = st.GetUsageHintStrings();
                        if (hints != null && hints.Length > 0) {
                            m_hintsForm.AddHints(st.Name, hints);
                        }
                    } else if (t.IsSubclassOf(typeof(NORDENEX.Base.HLSLDrawingToolOld))) {
                        HLSLDrawingToolOld dt;
                        dt = (HLSLDrawingToolOld)ass.CreateInstance(t.FullName);
                        dt.AppName = NORDENEXApplication.Name;
                        dt.Init(this);
                        dt.SetRenderedCursor = new NORDENEXSetRenderedCursor(this.SetRenderedCursor);
                        tp.ToolItems.Add(dt);

                        string[] hints = dt.GetUsageHintStrings();
                        if (hints != null && hints.Length > 0) {
                            m_hintsForm.AddHints(dt.Name, hints);
                        }
                    } else if (t.IsSubclassOf(typeof(NORDENEX.Base.HLSLDrawingTool))) {
                        HLSLDrawingTool dt;
                        dt = (HLSLDrawingTool)ass.CreateInstance(t.FullName);
                        dt.AppName = NORDENEXApplication.Name;
                        dt.Init(this);
                        dt.SetRenderedCursor = new NORDENEXSetRenderedCursor(this.SetRenderedCursor);
                        tp.ToolItems.Add(dt);
                    } else if ((t.IsSubclassOf(typeof(NORDENEX.Base.CPUModifier))) || (t.IsSubclassOf(typeof(DocumentModifier))) || (t.IsSubclassOf(typeof(HLSLModifier1))) || (t.IsSubclassOf(typeof(HLSLModifier2)))) {
                        // Second-generation HLSL modifiers are left out on devices without
                        // unconditional non-power-of-two texture support.
                        if (t.IsSubclassOf(typeof(HLSLModifier2)) && !renderingSystem.Device.SupportsNonPower2Textures) {
                            //Device doesn't support second-generation HSLSL modifiers, skip it
                            continue;
                        }

                        Modifier mp;

                        mp = (Modifier)ass.CreateInstance(t.FullName);
                        mp.AppForm = this;
                        mp.OnProgress = new NORDENEXProgressUpdate(this.SetProgressCrossThread);
                        ToolStripMenuItem tsmi = new ToolStripMenuItem(mp.Title, null, this.ModifierMI_Click);
                        tsmi.Tag = mp;
                        tsmi.Image = mp.Icon;

                        // A modifier with a group title goes into a sorted submenu under
                        // Modifiers, and the submenu is created on first use; one without a title
                        // goes straight into the Modifiers menu.
                        string GroupTitle = mp.GroupTitle;
                        if (GroupTitle != null) {
                            ToolStripMenuItem tsmiGroup = (ToolStripMenuItem)EOMenu.FindItemWithText(tsmiModifiers, GroupTitle);

                            if (tsmiGroup != null) {
                                EOMenu.InsertItemSorted(tsmiGroup, tsmi);
                            } else {
                                tsmiGroup = new ToolStripMenuItem(GroupTitle);
                                EOMenu.InsertItemSorted(tsmiModifiers, tsmiGroup);
                                EOMenu.InsertItemSorted(tsmiGroup, tsmi);
                            }
                        } else {
                            EOMenu.InsertItemSorted(tsmiModifiers, tsmi);
                        }

                        tp.ModItems.Add(mp);
                    } else if (t.IsSubclassOf(typeof(FileType))) {
                        FileType ft;
                        ft = (FileType)ass.CreateInstance(t.FullName);
                        // Each file type's open and save filters are appended to the dialog filter
                        // strings with a '|' separator, so they must be complete
                        // "description|pattern" pairs.
                        FilenameListSuffix = ft.OpenFilter;
                        if (FilenameListSuffix != null) {
                            OpenDlg.Filter = OpenDlg.Filter + "|" + FilenameListSuffix;
                        }

                        FilenameListSuffix = ft.SaveFilter;
                        if (FilenameListSuffix != null) {
                            SaveDlg.Filter = SaveDlg.Filter + "|" + FilenameListSuffix;
                        }

                        tp.TypeItems.Add(ft);
                    } else if (t.IsSubclassOf(typeof(Information))) {
                        Information ip = (Information)ass.CreateInstance(t.FullName);
                        ip.AppName = NORDENEXApplication.Name;
                        ip.OnProgress = new NORDENEXProgressUpdate(this.SetProgressCrossThread);
                        ToolStripMenuItem tsmi = new ToolStripMenuItem(ip.Title, null, this.InfoPluginMI_Click);
                        tsmi.Tag = ip;

                        // Information items are grouped the same way under the Information menu.
                        string GroupTitle = ip.GroupTitle;
                        if (GroupTitle != null) {
                            ToolStripMenuItem tsmiGroup = (ToolStripMenuItem)EOMenu.FindItemWithText(miInformation, GroupTitle);

                            if (tsmiGroup != null) {
                                EOMenu.InsertItemSorted(tsmiGroup, tsmi);
                            } else {
                                tsmiGroup = new ToolStripMenuItem(GroupTitle);
                                EOMenu.InsertItemSorted(miInformation, tsmiGroup);
                                EOMenu.InsertItemSorted(tsmiGroup, tsmi);
                            }
                        } else {
                            EOMenu.InsertItemSorted(miInformation, tsmi);
                        }

                        tp.InfoItems.Add(ip);
                    }
                }

                // A plugin is kept in Plugins when it has tools, modifiers or file types; buttons
                // are then created for the tools of every kept plugin.
                if (tp.ToolItems.Count != 0 || tp.ModItems.Count != 0 || tp.TypeItems.Count != 0) {
                    Plugins.Add(tp);
                }
            }

            InitButtonsForPlugins(Plugins);
        }

        /// <summary>
        /// Marks an operation as running: mouse input to the render panel is ignored, menus and
        /// tool strip are disabled, and the list window is hidden after its visibility is recorded
        /// for Unlock.
        /// </summary>
        private void Lock() {
            Locked = true;

            this.Focus();

            LFWasVisible = m_lf.Visible;
            m_lf.Visible = false;
            menuStrip1.Enabled = false;
            ToolsStrip.Enabled = false;
        }

        /// <summary>
        /// Dropped files are loaded on a worker thread; the list and view are refreshed again when
        /// that thread unlocks with a full update.
        /// </summary>
        private void MainForm_DragDrop(object sender, DragEventArgs e) {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false)) {
                string[] filenames;
                filenames = (string[])e.Data.GetData(DataFormats.FileDrop);

                LoadByFileNames(filenames);

                // update the thumbnail list to show the added images
                m_lf.UpdateList();
            }
        }

        private void MainForm_DragEnterOrOver(object sender, DragEventArgs e) {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false)) {
                e.Effect = DragDropEffects.All;
            }
        }

        /// <summary>
        /// Asks to save a modified document that has images, shuts down the renderer and writes
        /// preferences. Cancel leaves the form open and threads enabled again.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e) {
            //Startup may have failed before the document list was created
            if (null == docs) {
                return;
            }

            // With threads disabled, tsmiSave_Click saves synchronously, so the file is written
            // before the renderer is shut down below.
            m_disableThreads = true;
            if (docs[m_docIndex].Modified && docs[m_docIndex].Images.Count > 0) {
                string question;

                if (string.IsNullOrEmpty(docs[m_docIndex].WorkingFileName)) {
                    question = "Do you wish to save changes to the current document?";
                } else {
                    question = "Do you wish to save changes to " + docs[m_docIndex].WorkingFileName + "?";
                }

                DialogResult dr = MessageBox.Show(this, question, NORDENEXApplication.Name, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (DialogResult.Cancel == dr) {
                    m_disableThreads = false;
                    e.Cancel = true;
                    return;
                }

                if (DialogResult.Yes == dr) {
                    tsmiSave_Click(tsmiSave, null);
                }
            }

            //Prevent error
            RenderTimer.Enabled = false;

            renderingSystem.ShutDown();
            renderingSystem = null;

            m_prefs.Set("ShowHintsWindow", m_hintsForm.Visible.ToString());
            m_prefs.Set("AlwaysShowLayersMenu", m_optForm.LayersWithFramesOpt.ToString());
            m_prefs.Write();
        }

        /// <summary>
        /// While an operation is Locked, Escape requests an abort; otherwise the key is added to a
        /// five-character buffer, and typing D, E, B, U, G in order reveals the Debug menu.
        /// </summary>
        private void MainForm_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Escape && Locked) {
                this.WantActionKill = true;
                this.SBarLbl1.Text = "Aborting after current item completes...";
                this.SBar.Refresh();
                return;
            }

            // Only the low byte of the key value is kept as the character; for letter keys this is
            // the upper-case letter.
            Char lett = (Char)(e.KeyValue & 0xFF);
            UserTypedKeys = UserTypedKeys + new string(lett, 1);
            // Keeps the last five characters, for example "XDEBU" plus "G" becomes "DEBUG".
            if (UserTypedKeys.Length > 5)
                UserTypedKeys = UserTypedKeys.Substring(UserTypedKeys.Length - 5);
            if (UserTypedKeys == "DEBUG")
                DebugMI.Visible = true;
        }

        /// <summary>
        /// Startup sequence: size the render panel, create the rendering system, check device
        /// capabilities, create the document and child windows, load textures and the main effect,
        /// start the render timer, load plugins, build file filters and open command-line files.
        /// Any fatal failure shows a message and closes the form before docs is used.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e) {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, false);

            int i, j;

            //Determine the size of screens
            int MaxWidth, MaxHeight;
            MaxWidth = 0;
            MaxHeight = 0;
            Screen[] screens = Screen.AllScreens;
            foreach (Screen screen in screens) {
                if (screen.Bounds.Width > MaxWidth) {
                    MaxWidth = screen.Bounds.Width;
                }
                if (screen.Bounds.Height > MaxHeight) {
                    MaxHeight = screen.Bounds.Height;
                }
            }

            RenderPanel.Location = new Point(0, menuStrip1.Height + ToolsStrip.Height);
            RenderPanel.Width = MaxWidth;
            RenderPanel.Height = MaxHeight;
            base.MaximumSize = new Size(MaxWidth + sbVerticle.Width, MaxHeight + sbHorizontal.Height);

            try {
                renderingSystem = new RenderingSystem(RenderPanel, MaxWidth, MaxHeight);
            } catch (Exception ex) {
                MessageBox.Show("Render engine initialization failed. The following exception was generated:\n" + ex.Message, NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }

            // Devices with conditional support get a warning and keep running; devices without any
            // support close the application.
            if (!renderingSystem.Device.SupportsNonPower2Textures) {
                if (renderingSystem.Device.ConditionallySupportsNonPower2Textures) {
                    MessageBox.Show(this, "The current rendering device does not have unconditional support for textures with non-power-of-two dimensions. Certain features will not be available.", NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                } else {
                    MessageBox.Show(this, "The current rendering device does not have support for textures with non-power-of-two dimensions. This is required for the application to run properly.", NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Close();
                    return;
                }
            }

            // An empty scene is drawn once so the panel is cleared before the first timer tick.
            renderingSystem.Device.BeginScene(true, true, false, BackColor);
            renderingSystem.Device.EndScene(false);

            //Initialize document history
            Document NewDoc = new Document("Main Document", renderingSystem.Device.MaxTextureSize);
            NewDoc.Images.CB_OnProgress = new ImageList.OnProgressCallback(OnProgressCallback);
            NewDoc.ToolColors[0] = (uint)tsbClr1.BackColor.ToArgb();
            NewDoc.ToolColors[1] = (uint)tsbClr2.BackColor.ToArgb();
            NewDoc.ToolColors[2] = (uint)tsbClr3.BackColor.ToArgb();
            NewDoc.ToolColors[3] = (uint)tsbClr4.BackColor.ToArgb();
            // Undo memory budget in bytes: 500 MB, that is 524,288,000 bytes; tsmiOptions_Click
            // shows and changes it in MB.
            NewDoc.Undos.MaxMemUsage = 500 * 1024 * 1024;
            docs = new List<Document>();
            docs.Add(NewDoc);
            m_docIndex = 0;

            Plugins = new List<Plugin>();

            m_lf = new NORDENEXListForm(this);
            m_lf.SetActiveDocument(docs[m_docIndex]);

            m_lf.Show(this);
            // The list window is placed against the right edge of the screen, left of the
            // scrollbar width.
            m_lf.Left = System.Windows.Forms.Screen.FromControl(this).Bounds.Width - m_lf.Width - sbVerticle.Width;

            m_lf.SetActiveDocument(docs[m_docIndex]);

            m_hintsForm = new HintsForm();
            m_hintsForm.Owner = this;

            string HintFormSetting;
            HintFormSetting = m_prefs.Get("ShowHintsWindow");
            // With no stored preference the hints window is shown; a stored value that does not
            // parse as true keeps it hidden.
            if (string.IsNullOrEmpty(HintFormSetting)) {
                m_hintsForm.Show(this);
            } else {
                bool boolV = false;
                bool.TryParse(HintFormSetting, out boolV);
                if (boolV == true)
                    m_hintsForm.Show(this);
            }

            m_hintsForm.SetDesktopLocation(m_lf.Left, m_lf.Bottom);

            renderingSystem.CursorRad = 10.0f;

            // The first layout becomes both active and default; later layouts reuse its render
            // panel through the DefaultRPLayout cast.
            m_activeLayout = new DefaultRPLayout(this.renderingSystem, this);
            m_activeLayout.ActiveDocument = this.docs[this.m_docIndex];
            m_activeLayout.SetRenderOptions(m_ro);
            m_defaultLayout = m_activeLayout;

            DateTime today = System.DateTime.Now;
            // On three fixed calendar days a seasonal texture replaces the default background,
            // always under the same name "BG".
            if (today.Month == 12 && System.DateTime.Now.Day == 25) {
                renderingSystem.Device.CreateTexture("BG", NORDENEX.Properties.Resources.xmasHat32);
            } else if (today.Month == 2 && System.DateTime.Now.Day == 14) {
                renderingSystem.Device.CreateTexture("BG", NORDENEX.Properties.Resources.heart32);
            } else if (today.Month == 10 && System.DateTime.Now.Day == 31) {
                renderingSystem.Device.CreateTexture("BG", NORDENEX.Properties.Resources.pumpkin32);
            } else {
                renderingSystem.Device.CreateTexture("BG", NORDENEX.Properties.Resources.DefaultBackground);
            }

            string CompileErrs;
            // The main shader effect must compile; compile errors are shown and the form closes.
            if (ReturnCode.Success != renderingSystem.Device.CreateEffect("MainEffect", NORDENEX.Properties.Resources.HLSLMain, out CompileErrs)) {
                MessageBox.Show(this, "Failed to create primary pixel shader effect collection.\nCompiler errors:\n\n" + CompileErrs, NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }

            EffectController effectController;
            effectController = renderingSystem.Device.GetEffectController("MainEffect");
            effectController.SetTechnique("RedChannelGS");
            renderingSystem.Device.SetEffectWVPMatrixName("MainEffect", "g_mWorldViewProjection");
            renderingSystem.Device.Device2D.SetActiveEffect(null);

            // Rendering starts only after the document, layout, textures and effect exist, since
            // RenderTimer_Tick uses all of them.
            this.RenderTimer.Enabled = true;

            LoadPlugins();

            //Construct the File Open dialog's Filter string beginning and store it in FilenameListStart
            string FilenameListStart = "All Supported Types|*.nordenex;*.jpeg;*.jpg;*.gif;*.bmp;*.png";

            //Now finish constructing FilenameListStart by adding the filters returned by the loaded plugins
            for (i = 0; i < Plugins.Count; i++) {
                for (j = 0; j < Plugins[i].TypeItems.Count; j++) {
                    string FilenameListSuffix = Plugins[i].TypeItems[j].OpenFilter;
                    if (FilenameListSuffix != null)
                        FilenameListStart = FilenameListStart + ";" + FilenameListSuffix.Substring(FilenameListSuffix.LastIndexOf('|') + 1);
                }
            }

            OpenDlg.Filter = FilenameListStart + "|" + OpenDlg.Filter;

            // Lays out the controls now that docs exists; Resize returned early before that.
            MainForm_Resize(sender, e);
            this.tscbWorkingMode.SelectedIndex = 0;

            //Load any command arguments
            string[] cms = Environment.GetCommandLineArgs();
            if (cms.Length > 1) {
                string[] cms2 = new string[cms.Length - 1];
                Array.Copy(cms, 1, cms2, 0, cms2.Length);
                LoadByFileNames(cms2);
            }

            // Built-in tools are added after plugin tools, so their buttons follow the plugin
            // buttons.
            InitBtnForTool(new NORDENEX.Tools.FreeTransform(this.renderingSystem));
            InitBtnForTool(new NORDENEX.Tools.ControlPointMorph(this.renderingSystem));
            InitMPTag(tsmiCreateSelectionFromChannel, new NORDENEX.Modifiers.SelectionFromChannel());
            InitMPTag(tsmiSaveSelection, new NORDENEX.Modifiers.SaveSelectionToList(new Basic(m_lf.SelectionAdded)));
        }

        /// <summary>
        /// Positions the scrollbars, progress bar, render panel and corner filler around the
        /// visible strips, then refreshes scroll ranges and tells the layout its new working area.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e) {
            if (null == docs) {
                return;
            }

            int SBar_Height = SBar.Visible ? SBar.Height : 0;
            int sbHorizontal_Height = sbHorizontal.Visible ? sbHorizontal.Height : 0;
            int TopStrips_Height = ToolToolStrip.Visible ? ToolToolStrip.Height : 0;

            if (ToolsStrip.Visible) {
                TopStrips_Height += ToolsStrip.Height;
            }

            // The horizontal bar sits on top of the status bar, and the progress bar is placed
            // just above both.
            sbHorizontal.Location = new Point(0, this.ClientRectangle.Height - sbHorizontal_Height - SBar_Height);
            sbHorizontal.Width = this.ClientRectangle.Width - sbVerticle.Width;

            sbVerticle.Location = new Point(this.ClientRectangle.Width - sbVerticle.Width, menuStrip1.Height + TopStrips_Height);
            sbVerticle.Height = this.ClientRectangle.Height - menuStrip1.Height - sbHorizontal_Height - SBar_Height - TopStrips_Height;

            this.ProgBar.Location = new Point(0, this.ClientRectangle.Height - SBar_Height - sbHorizontal_Height - this.ProgBar.Height);
            this.ProgBar.Width = this.ClientRectangle.Width - sbVerticle.Width;

            RenderPanel.Location = new Point(0, menuStrip1.Height + TopStrips_Height);
            pnlCorner.Width = sbVerticle.Width;
            pnlCorner.Height = sbHorizontal.Height;
            pnlCorner.Location = new Point(sbVerticle.Left, sbHorizontal.Top);

            FixScrollBars(false);

            if (m_activeLayout != null) {
                RectangleF winsize = GetWorkingArea();
                m_activeLayout.WindowResized(winsize);
            }
        }

        private void MIClearUndos_Click(object sender, EventArgs e) {
            DialogResult AreYouSure = MessageBox.Show("Are you sure you wish to clear all undo items?", NORDENEXApplication.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (DialogResult.Yes == AreYouSure)
                docs[m_docIndex].Undos.FreeAll();
        }

        /// <summary>
        /// Runs the modifier stored in the clicked item's Tag. Document modifiers run
        /// synchronously. HLSL and rendering modifiers run synchronously on the selected images.
        /// CPU modifiers prompt for options, then run on a worker thread with the UI locked.
        /// </summary>
        private void ModifierMI_Click(object sender, EventArgs e) {
            Document Doc = docs[m_docIndex];

            if (((ToolStripMenuItem)sender).Tag.GetType().IsSubclassOf(typeof(NORDENEX.Base.DocumentModifier))) {
                //If it's a document mod, just go ahead and execute it

                NORDENEXReturnCode eRC = ((DocumentModifier)((ToolStripMenuItem)sender).Tag).Execute(docs[m_docIndex], Modifier.ExecuteFlags.None);

                if (NORDENEXReturnCode.Success == eRC) {
                    Doc.Modified = true;
                    FullUpdate();
                }

                //Hide progress bar
                this.ProgBar.Visible = false;
                return;
            } else {
                // Image modifiers need an image; FirstSelectedIndex below 0 means there is none.
                int imgIndex = Doc.FirstSelectedIndex;
                if (imgIndex < 0) {
                    return;
                }

                //If there are no images marked as selected, act as if image at index 0 is selected
                if (Doc.SelectedImageIndices.Count == 0) {
                    Doc.SelectedImageIndices.Add(0);
                }

                if (((ToolStripMenuItem)sender).Tag.GetType().IsSubclassOf(typeof(NORDENEX.Base.HLSLModifier1)) || ((ToolStripMenuItem)sender).Tag.GetType().IsSubclassOf(typeof(NORDENEX.Base.HLSLModifier2))) {
                    //Modifier is HLSL and 1:1 so call it
                    if (NORDENEXReturnCode.Success == ModifierExecutor.ExecHLSLMod((HLSLModifier)((ToolStripMenuItem)sender).Tag, docs[m_docIndex], renderingSystem, this)) {
                        Doc.Modified = true;
                        this.ProgBar.Visible = false;

                        UpdateImg(imgIndex, false);
                        this.m_lf.Refresh();

                        renderingSystem.ShowSelection = true;
                    }

                    // Render state is rebuilt whether or not the HLSL modifier succeeded.
                    renderingSystem.InitState(ActiveTool, Doc);
                } else if (((ToolStripMenuItem)sender).Tag is NORDENEX.Base.RenderingModifier) {
                    if (NORDENEXReturnCode.Success == ModifierExecutor.ExecRenderingMod((RenderingModifier)((ToolStripMenuItem)sender).Tag, docs[m_docIndex], renderingSystem, this)) {
                        Doc.Modified = true;
                        this.ProgBar.Visible = false;

                        UpdateImg(imgIndex, false);
                        this.m_lf.Refresh();

                        renderingSystem.ShowSelection = true;
                    }
                } else {
                    CPUModifier cm = (CPUModifier)((ToolStripMenuItem)sender).Tag;
                    bool NoSelection = Doc.Selection.IsEmpty;

                    // In Frames mode a selection mask applies to one canvas size, so it cannot be
                    // used across selected frames of different sizes.
                    if ((Document.eWorkingMode.Frames == Doc.WorkingMode) && false == NoSelection && false == Doc.AllSelectedSameDimensions) {
                        MessageBox.Show(this, Properties.Resources.SelectionConflictModifier, NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    // The modifier's options dialog can cancel; no undo step or lock happens in
                    // that case.
                    if (cm.OptionsPrompt(this, Doc, Doc.FirstSelectedIndex) == false) {
                        return;
                    }

                    //Begin an undo step
                    Doc.BeginUndoAdd();

                    //Prepare the app for modification
                    Lock();

                    ModifierExecutor.WorkItem item = new ModifierExecutor.WorkItem(Doc, cm, NoSelection, UnlockCrossThread);
                    ModifierExecutor executor = new ModifierExecutor(this);
                    Thread thd1 = new Thread(executor.ExecCPUMod);
                    thd1.Start(item);
                }
            }
        }

        private void OnProgressCallback(float Percent, ImageList ListPtr) {
            SetProgressCrossThread(Percent);
        }

        /// <summary>
        /// Opening into the document clears its working file name, so the next Save prompts for a
        /// name. The first chosen file pre-fills the save dialog.
        /// </summary>
        private void OpenIntoMI_Click(object sender, EventArgs e) {
            if (OpenDlg.ShowDialog() != DialogResult.OK) {
                return;
            } else {
                docs[m_docIndex].WorkingFileName = string.Empty;
                SaveDlg.FileName = OpenDlg.FileNames[0];
                LoadByFileNames(OpenDlg.FileNames);
                docs[m_docIndex].Modified = true;
            }
        }

        /// <summary>
        /// Locks the UI and shows the progress bar at zero before a worker thread starts.
        /// </summary>
        private void PrepareForThreadAction() {
            Lock();
            //Setup the progress bar
            this.ProgBar.Value = 0;
            this.ProgBar.Visible = true;
        }

        /// <summary>
        /// Pushes the current render options and active document into whichever layout is active;
        /// called after the layout or any render option changes.
        /// </summary>
        private void RefreshActiveLayout() {
            m_activeLayout.SetRenderOptions(m_ro);
            m_activeLayout.ActiveDocument = docs[m_docIndex];
        }

        /// <summary>
        /// Callback from m_ro when a layout changes the scroll offsets: copies them into the
        /// scrollbars, clamped to each bar's range. For example HScroll 900 with Maximum 600 sets
        /// the bar to 600.
        /// </summary>
        private void RenderOptionsScrollChange(object o) {
            m_progScroll = true;

            if (m_ro.HScroll > sbHorizontal.Maximum) {
                sbHorizontal.Value = sbHorizontal.Maximum;
            } else if (m_ro.HScroll < sbHorizontal.Minimum) {
                sbHorizontal.Value = sbHorizontal.Minimum;
            } else {
                sbHorizontal.Value = m_ro.HScroll;
            }

            if (m_ro.VScroll > sbVerticle.Maximum) {
                sbVerticle.Value = sbVerticle.Maximum;
            } else if (m_ro.VScroll < sbVerticle.Minimum) {
                sbVerticle.Value = sbVerticle.Minimum;
            } else {
                sbVerticle.Value = m_ro.VScroll;
            }

            m_progScroll = false;
        }

        /// <summary>
        /// Mouse events are forwarded to the layout with the current working area, and are dropped
        /// while an operation holds the lock.
        /// </summary>
        private void RenderPanel_MouseDown(object sender, MouseEventArgs e) {
            if (!Locked) {
                m_activeLayout.MouseDown(GetWorkingArea(), e);
            }
        }

        private void RenderPanel_MouseMove(object sender, MouseEventArgs e) {
            if (!Locked) {
                m_activeLayout.MouseMove(GetWorkingArea(), e);
            }
        }

        private void RenderPanel_MouseUp(object sender, MouseEventArgs e) {
            if (!Locked) {
                m_activeLayout.MouseUp(GetWorkingArea(), e);
            }
        }

        /// <summary>
        /// Runs every timer tick: uploads changed image regions of the selected image, gives the
        /// layout the cursor position in panel coordinates, and renders the document.
        /// </summary>
        private void RenderTimer_Tick(object sender, EventArgs e) {
            //Update dirty regions
            renderingSystem.UpdateDirtyRegions(docs[m_docIndex], docs[m_docIndex].FirstSelectedIndex);

            if (m_activeLayout != null) {
                Point pt;
                pt = System.Windows.Forms.Cursor.Position;
                pt = RenderPanel.PointToClient(pt);
                m_activeLayout.CursorPosition = pt;
                m_activeLayout.RenderDocument(renderingSystem.Device, docs[m_docIndex], GetWorkingArea());
            }
        }

        /// <summary>
        /// Threaded saves lock the UI and unlock through SaveThreadProc. Synchronous saves record
        /// the list window's visibility themselves, because SaveThreadProc still invokes Unlock,
        /// which restores it.
        /// </summary>
        private void Save(string fileName, bool newThread) {
            if (newThread) {
                Lock();
                Thread t = new Thread(new ParameterizedThreadStart(this.SaveThreadProc));
                t.Start(fileName);
            } else {
                LFWasVisible = m_lf.Visible;
                SaveThreadProc(fileName);
            }
        }

        /// <summary>
        /// Picks a writer by extension: the native format, GIF (animated in Frames mode, merged in
        /// Layers mode), a plugin file type, or a default single-image save. It then clears
        /// Modified on success and invokes Unlock without a full update.
        /// </summary>
        private void SaveThreadProc(object objParam) {
            string fileName = (string)objParam;
            string ext = string.Empty;
            // The extension is taken from the save dialog's current file name and lower-cased, for
            // example "a.PNG" gives ".png".
            int last = SaveDlg.FileName.LastIndexOf('.');
            if (last != -1) {
                ext = SaveDlg.FileName.Substring(last).ToLower();
            }

            NORDENEXReturnCode rc;
            //Is the save type NORDENEX?...
            if (ext.Equals(".nordenex")) {
                rc = docs[m_docIndex].Images.SaveNORDENEX(SaveDlg.FileName);
            } else if (ext.Equals(".gif")) {
                //Is the save type gif?
                if (docs[m_docIndex].WorkingMode == Document.eWorkingMode.Frames) {
                    rc = docs[m_docIndex].Images.SaveAniGIF(fileName);
                } else {
                    rc = docs[m_docIndex].Images.SaveMergedImage(fileName);
                }
            } else {
                //Check plugins
                FileType FT = FindPluginThatSaves(ext);

                //Not supported by a plugin
                if (null == FT) {
                    //Save to disk, render mode auto-selects current visible image, layer mode selects merged image
                    if (docs[m_docIndex].WorkingMode == Document.eWorkingMode.Layers) {
                        //Assume the image is a merged image because the image format doesn't support image layers
                        rc = docs[m_docIndex].Images.SaveMergedImage(SaveDlg.FileName);
                    } else {
                        //Assume frames mode, save current, active image
                        rc = docs[m_docIndex].Images.SaveImageDefault(docs[m_docIndex].FirstSelectedIndex, SaveDlg.FileName);
                    }
                } else {//..or is save type via a Plugin FileType?
                    rc = FT.SaveToFile(SaveDlg.FileName, docs[m_docIndex], this, FileType.LoadSaveFlags.None, -1);
                }
            }

            // A failed or cancelled save keeps the document marked as modified.
            if (rc == NORDENEXReturnCode.Success)
                docs[m_docIndex].Modified = false;
            // Invoke blocks until Unlock has run on the UI thread.
            object[] obj = new object[] { false };
            this.Invoke(this.UnlockDelegate, obj);
        }

        /// <summary>
        /// Only user scrolling updates m_ro; values set by RenderOptionsScrollChange are ignored
        /// through m_progScroll.
        /// </summary>
        private void sbHorizontal_Scroll(object sender, ScrollEventArgs e) {
            if (false == m_progScroll) {
                m_ro.HScroll = sbHorizontal.Value;
            }
        }

        private void sbVerticle_Scroll(object sender, ScrollEventArgs e) {
            if (false == m_progScroll) {
                m_ro.VScroll = sbVerticle.Value;
            }
        }

        /// <summary>
        /// Takes progress from 0 to 1 and shows it as an integer percentage, redrawing only when
        /// that integer changes. For example 0.503 and 0.507 both give 50, so the second call does
        /// nothing.
        /// </summary>
        private void SetProgress(float percent) {
            if ((int)(percent * 100.0f) != ProgBar.Value) {
                ProgBar.Value = (int)(percent * 100.0f);
                if (false == ProgBar.Visible) {
                    ProgBar.Visible = true;
                }
                ProgBar.Refresh();
            }
        }

        /// <summary>
        /// Marshals SetProgress onto the UI thread with Invoke, which blocks the caller until the
        /// bar is updated.
        /// </summary>
        private void SetProgressCrossThread(float percent) {
            Object[] args = new object[] { percent };
            this.Invoke(new NORDENEXProgressUpdate(SetProgress), args);
        }

        /// <summary>
        /// Stores the cursor radius for the renderer and sets the application-wide software cursor:
        /// none, a circle of that radius, or a square whose sides both equal the radius.
        /// </summary>
        private void SetRenderedCursor(CursorType cursorType, float radius) {
            renderingSystem.CursorRad = radius;

            switch (cursorType) {
                case CursorType.None:
                    NORDENEXInternalApplication.Cursor = null;
                    break;
                case CursorType.Circular:
                    NORDENEXInternalApplication.Cursor = new Circular(radius);
                    break;
                case CursorType.Square:
                    NORDENEXInternalApplication.Cursor = new RectangleCursor(new SizeF(radius, radius));
                    break;
            }
        }

        public void SetRenderPanelCursor(System.Windows.Forms.Cursor cursor) {
            RenderPanel.Cursor = cursor;
        }

        public void SetStatusText(string text) {
            SBarLbl1.Text = text;
        }

        /// <summary>
        /// Undo callback for leaving Layers mode: selects "Frames" in the combo box and runs the
        /// mode-change handler as if the user had picked it.
        /// </summary>
        protected void SwitchToFramesMode(object param) {
            tscbWorkingMode.SelectedIndex = 0;
            tscbWorkingMode_DropDownClosed(tscbWorkingMode, null);
        }

        private void tmrHint_Tick(object sender, EventArgs e) {
            SBarLbl1.Text = "Ready...";
        }

        /// <summary>
        /// Makes the clicked tool the only active one. It deactivates the previous tool, sets menu
        /// access, initialises render state, compiles an HLSL tool's shader, fills the tool options
        /// strip and activates the tool. The form layout is then redone because the options strip
        /// may appear or disappear.
        /// </summary>
        private void ToolBtnClick(object sender, EventArgs e) {
            int i;

            //Uncheck all buttons
            for (i = 5; i < ToolsStrip.Items.Count; i++) {
                if (ToolsStrip.Items[i] is ToolStripButton) {
                    if (((ToolStripButton)ToolsStrip.Items[i]).Checked && ToolsStrip.Items[i].Tag != null) {
                        ((Tool)(ToolsStrip.Items[i].Tag)).Deactivate();
                    }
                    ((ToolStripButton)ToolsStrip.Items[i]).Checked = false;
                }
            }

            //Check the button that the user clicked
            ToolStripButton Btn = (ToolStripButton)sender;
            Btn.Checked = true;
            Tool tool = (Tool)Btn.Tag;

            // Interactive rendering tools always disable the Modifiers menu, and disable the whole
            // menu bar unless the tool allows menus.
            if (null != tool && tool is InteractiveRenderingTool) {
                tsmiModifiers.Enabled = false;
                menuStrip1.Enabled = ((InteractiveRenderingTool)tool).AllowsMenus;
            } else {
                tsmiModifiers.Enabled = true;
                menuStrip1.Enabled = true;
            }

            // Render state is only built when an image is selected; on failure the button is
            // unchecked, but the rest of the setup still runs.
            if (docs[m_docIndex].FirstSelectedIndex >= 0 && false == renderingSystem.InitState(tool, docs[m_docIndex])) {
                MessageBox.Show(this, "Failed to initialize render state for drawing tool.", NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Btn.Checked = false;
            }

            if (null != m_activeLayout) {
                m_activeLayout.ActiveTool = tool;
            }
            //Done checking the button

            ToolStrip ts = ToolToolStrip;
            ts.Items.Clear();

            int SelectedIndex = docs[m_docIndex].FirstSelectedIndex;
            int w, h;
            if (SelectedIndex >= 0) {
                w = docs[m_docIndex].Images.GetWidth(SelectedIndex);
                h = docs[m_docIndex].Images.GetHeight(SelectedIndex);
            } else {
                w = h = 0;
            }

            // Any previous tool shader is freed first, so at most one "ToolEffect" exists.
            renderingSystem.Device.FreeEffect("ToolEffect");

            if (null == tool) {
                SetRenderedCursor(CursorType.None, 0f);
            } else {
                tool.ActiveDocument = docs[m_docIndex];
                m_hintsForm.ShowHintsFor(tool.Name);
                Bitmap BM = tool.Icon;
                // The options strip starts with the tool icon and a separator; the tool then adds
                // its own controls.
                ToolStripLabel tsi1 = new ToolStripLabel(BM);
                ts.Items.Add(tsi1);

                ToolStripSeparator tss1 = new ToolStripSeparator();
                ts.Items.Add(tss1);
                tool.PopulateToolStrip(ts);

                SetRenderedCursor(tool.CursorType, renderingSystem.CursorRad);
                if (tool is HLSLDrawingToolOld) {
                    HLSLDrawingToolOld HDT = (HLSLDrawingToolOld)tool;
                    string CompileErrs;

                    string FullCode = Properties.Resources.ToolsShader;
                    // The tool's globals and code are spliced into the shared tool shader template
                    // at its two placeholders before compiling; a compile failure unchecks the
                    // button and leaves the tool inactive.
                    FullCode = FullCode.Replace("%USERDECS%", HDT.HLSLGlobals).Replace("%PLUGINCODE%", HDT.HLSLCode);
                    if (ReturnCode.Success != renderingSystem.Device.CreateEffect("ToolEffect", FullCode, out CompileErrs)) {
                        MessageBox.Show(this, "Could not create drawing tool pixel shader.\nCompilation errors:\n\n" + CompileErrs, NORDENEXApplication.Name, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        Btn.Checked = false;
                        return;
                    } else {
                        EffectController ec = renderingSystem.Device.GetEffectController("ToolEffect");
                        ((HLSLDrawingToolOld)tool).EffectController = new NORDENEXEffectController(ec);
                        // The compiled effect samples the image through the renderer's tertiary
                        // texture.
                        ec.SetTexture("g_ImgTexture", RenderingSystem.TertiaryTextureName);
                    }
                } else if (tool is HLSLDrawingTool) {
                    HLSLDrawingTool HDT = (HLSLDrawingTool)tool;
                    string CompileErrs;

                    string FullCode = Properties.Resources.ToolsShader;
                    FullCode = FullCode.Replace("%USERDECS%", HDT.HLSLGlobals).Replace("%PLUGINCODE%", HDT.HLSLCode);
                    if (ReturnCode.Success != renderingSystem.Device.CreateEffect("ToolEffect", FullCode, out CompileErrs)) {
                        MessageBox.Show(this, "Could not create drawing tool pixel shader.\nCompilation errors:\n\n" + CompileErrs, NORDENEXApplication.Name, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        Btn.Checked = false;
                        return;
                    } else {
                        EffectController ec = renderingSystem.Device.GetEffectController("ToolEffect");
                        ((HLSLDrawingTool)tool).EffectController = new NORDENEXEffectController(ec);
                        ec.SetTexture("g_ImgTexture", RenderingSystem.TertiaryTextureName);
                    }
                }

                tool.Activate(this);
            }

            // Two items are only the icon and separator, so a tool with no options leaves the
            // strip hidden.
            if (ts.Items.Count <= 2) {
                ts.Hide();
            } else {
                ts.Show();
            }

            MainForm_Resize(sender, e);
        }

        /// <summary>
        /// Applies the combo box's working mode to the document, switches the Frame/Layer menus and
        /// panel-layout choices, and ends with FullUpdate.
        /// </summary>
        private void tscbWorkingMode_DropDownClosed(object sender, EventArgs e) {
            Document Doc = docs[m_docIndex];

            if (tscbWorkingMode.Text.Equals("Frames")) {
                tsmiPanelLayout.Visible = true;
                tssView1.Visible = true;
                Doc.WorkingMode = Document.eWorkingMode.Frames;
                LayerMI.Visible = m_optForm.LayersWithFramesOpt;
                FrameMI.Visible = true;
            } else {
                //Check to resize layers to the same size, add undo item if there are undoables
                if (false == Doc.Images.AllSameSize) {
                    //Find the largest dimensions
                    Size LargestDim = Doc.Images.LargestImageDimensions;

                    //Add to the undo list
                    Doc.BeginUndoAdd();
                    Doc.Undos.Add(new Undos.CustomCallback("Undo switch to layers mode", SwitchToFramesMode, null));
                    for (int i = 0; i < Doc.Images.Count; i++) {
                        Size sz = Doc.Images.GetSize(i);
                        if (false == sz.Equals(LargestDim)) {
                            Doc.Undos.Add(new Undos.ResizeCrop("Undo switch to layers mode", i, sz.Width, sz.Height));
                        }
                    }

                    Doc.EndUndoAdd();
                }

                // Alternative panel layouts are hidden in Layers mode, so the default layout is
                // restored.
                m_activeLayout = m_defaultLayout;
                tsmiPanelLayout.Visible = false;
                tssView1.Visible = false;
                Doc.WorkingMode = Document.eWorkingMode.Layers;
                LayerMI.Visible = true;
                FrameMI.Visible = false;
            }

            FullUpdate();
        }

        /// <summary>
        /// Shows the about/credits text in a modal message box.
        /// </summary>
        private void tsmiAbout_Click(object sender, EventArgs e) {
            MessageBox.Show(this, "Programmed by Jordan Vale\r\nhttp://www.jordanvale.example/\r\n\r\nInterface icons by Sam Reed\r\nhttp://samreed.example/\n\nUtilizes SlimDX: http://slimdx.mdxinfo.com/\n\nReferences:\nWikipedia\nhttp://www.gamedev.net/\nhttp://www.gamasutra.com/\nhttp://incubator.example/\n\nIf you enjoy this program and would like to make a donation, please visit http://www.jordanvale.example/donate.html", "About " + NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Returns to the default single-image layout, reusing the instance created at load.
        /// </summary>
        private void tsmiDefaultRPL_Click(object sender, EventArgs e) {
            m_activeLayout = m_defaultLayout;
            RefreshActiveLayout();
        }

        /// <summary>
        /// Each alternative layout is built fresh on the default layout's render panel with a
        /// 256-pixel side panel; the previous non-default layout is replaced.
        /// </summary>
        private void tsmiDefaultWithChannelsRPL_Click(object sender, EventArgs e) {
            m_activeLayout = new RPLDefaultFloating(renderingSystem, ((DefaultRPLayout)m_defaultLayout).RenderPanel, new NORDENEX.RenderPanels.ChannelThumbs(), 256);
            RefreshActiveLayout();
        }

        /// <summary>
        /// Each array entry is negated and cast to a character, and the resulting string is passed
        /// to Process.Start, which opens it through the shell.
        /// </summary>
        private void tsmiDonate_Click(object sender, EventArgs e) {
            int[] ec = new int[] { -104, -116, -116, -112, -58, -47, -47, -119, -119, -119, -46, -101, -118, -97, -110, -111, -108, -100, -115, -46, -99, -111, -109, -47, -100, -111, -110, -97, -116, -101, -46, -104, -116, -109, -108 };

            StringBuilder stb = new StringBuilder(ec.Length + 1);
            foreach (int i in ec) {
                stb.Append((char)-i);
            }

            System.Diagnostics.Process.Start(stb.ToString());
        }

        /// <summary>
        /// Refreshes the Edit menu as it opens: undo text and availability, undo memory shown in
        /// kB, paste wording for the working mode, paste availability from the clipboard, and
        /// selection items.
        /// </summary>
        private void tsmiEdit_DropDownOpened(object sender, EventArgs e) {
            if (docs[m_docIndex].Undos.HasItems) {
                tsmiUndo.Text = docs[m_docIndex].Undos.GetUndoText();
                tsmiUndo.Enabled = true;
                MIClearUndos.Enabled = true;

                // Memory is shown in whole kB by integer division, for example 5,000 bytes shows
                // "4 kB"; below 1024 bytes it shows "<1 kB".
                uint UM = docs[m_docIndex].Undos.GetMemUsage();
                if (UM < 1024) {
                    MIClearUndos.Text = "Clear undo history (<1 kB)";
                } else {
                    MIClearUndos.Text = "Clear undo history (" + Convert.ToString(UM / 1024) + " kB)";
                }
            } else {
                tsmiUndo.Text = "Undo";
                tsmiUndo.Enabled = false;
                MIClearUndos.Enabled = false;
                MIClearUndos.Text = "Clear undo history";
            }

            if (docs[m_docIndex].WorkingMode == Document.eWorkingMode.Layers) {
                tsmiEditPaste.Text = "Paste into new layer";
                tsmiCrop.Visible = false;
            } else {
                tsmiEditPaste.Text = "Paste into new frame";
                tsmiCrop.Visible = true;
            }

            // Paste is enabled only when the clipboard holds an image.
            if (Clipboard.ContainsImage()) {
                tsmiEditPaste.Enabled = true;
            } else {
                tsmiEditPaste.Enabled = false;
            }

            if (docs[m_docIndex].Selection == null) {
                tsmiDeselect.Enabled = false;
                tsmiInvertSelection.Enabled = false;
            } else {
                tsmiDeselect.Enabled = true;
                tsmiInvertSelection.Enabled = true;
            }
        }

        /// <summary>
        /// Toggles the check mark and makes the hints window match it; WindowMI_DropDownOpening
        /// resyncs the mark if the window was closed another way.
        /// </summary>
        private void tsmiHintsWindow_Click(object sender, EventArgs e) {
            tsmiHintsWindow.Checked = !tsmiHintsWindow.Checked;
            m_hintsForm.Visible = tsmiHintsWindow.Checked;
        }

        /// <summary>
        /// Shows the options dialog with the undo budget in MB (524,288,000 bytes shows as 500). On
        /// OK it reapplies menu visibility for the current mode and converts the budget back to
        /// bytes.
        /// </summary>
        private void tsmiOptions_Click(object sender, EventArgs e) {
            m_optForm.Mem = (int)docs[m_docIndex].Undos.MaxMemUsage / 1024 / 1024;
            if (m_optForm.ShowDialog() == DialogResult.OK) {
                if (Document.eWorkingMode.Layers == docs[m_docIndex].WorkingMode) {
                    m_lf.Text = "Layers";
                    LayerMI.Visible = true;
                    FrameMI.Visible = false;
                } else {
                    m_lf.Text = "Frames";
                    LayerMI.Visible = m_optForm.LayersWithFramesOpt;
                    FrameMI.Visible = true;
                }

                docs[m_docIndex].Undos.MaxMemUsage = (uint)(m_optForm.Mem * 1024 * 1024);
            }
        }

        /// <summary>
        /// Adds the clipboard image to the document as a new image, then refreshes the view.
        /// </summary>
        private void tsmiPaste_Click(object sender, EventArgs e) {
            if (!Clipboard.ContainsImage()) {
                MessageBox.Show("Paste Error\r\n\r\nThe clipboard does not currently contain image data.", NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Image Pasted = Clipboard.GetImage();

            docs[m_docIndex].Images.AddBitmap((Bitmap)Pasted, null);
            FullUpdate();
        }

        /// <summary>
        /// Normal-map side panel over the main image.
        /// </summary>
        private void tsmiPrimaryWithNMRPL_Click(object sender, EventArgs e) {
            m_activeLayout = new RPLDefaultFloating(renderingSystem, ((DefaultRPLayout)m_defaultLayout).RenderPanel, new NORDENEX.RenderPanels.NormMap(renderingSystem.Device), 256);
            RefreshActiveLayout();
        }

        /// <summary>
        /// 3D object side panel over the main image.
        /// </summary>
        private void tsmiPrimaryWithSphereRPL_Click(object sender, EventArgs e) {
            m_activeLayout = new RPLDefaultFloating(renderingSystem, ((DefaultRPLayout)m_defaultLayout).RenderPanel, new NORDENEX.RenderPanels.Object3D(renderingSystem.Device), 256);
            RefreshActiveLayout();
        }

        /// <summary>
        /// Prompts with the current name of the first selected image and stores the new one; the
        /// title says Frame or Layer by working mode.
        /// </summary>
        private void tsmiRename_Click(object sender, EventArgs e) {
            int index = docs[m_docIndex].FirstSelectedIndex;

            string s = (Document.eWorkingMode.Frames == docs[m_docIndex].WorkingMode ? "Frame" : "Layer");

            using (InputDialog inputDlg = new InputDialog()) {
                if (DialogResult.OK == inputDlg.DoStringPrompt("Rename " + s, "Enter new " + s.ToLower() + " name:", docs[m_docIndex].Images.GetName(index))) {
                    docs[m_docIndex].Images.SetName(index, inputDlg.InputString);
                    m_lf.Refresh();
                }
            }
        }

        /// <summary>
        /// The undo entry is recorded before the reversal; undoing it reverses the order again.
        /// </summary>
        private void tsmiReverseOrder_Click(object sender, EventArgs e) {
            docs[m_docIndex].BeginUndoAdd();
            docs[m_docIndex].Undos.Add(new Undos.ReverseImageOrder("Undo image order reversal"));
            docs[m_docIndex].EndUndoAdd();
            docs[m_docIndex].Images.ReverseList();
            FullUpdate();
        }

        /// <summary>
        /// Without a working file name this falls back to Save As; otherwise it saves threaded
        /// unless threads are disabled.
        /// </summary>
        private void tsmiSave_Click(object sender, EventArgs e) {
            if (string.IsNullOrEmpty(docs[m_docIndex].WorkingFileName)) {
                tsmiSaveAs_Click(sender, e);
                return;
            }

            Save(docs[m_docIndex].WorkingFileName, !m_disableThreads);
            return;
        }

        /// <summary>
        /// Nothing is saved when the document has no images. The chosen name becomes the working
        /// file name before saving starts.
        /// </summary>
        private void tsmiSaveAs_Click(object sender, EventArgs e) {
            if (docs[m_docIndex].Images.Count == 0) {
                return;
            }

            if (SaveDlg.ShowDialog() != DialogResult.OK) {
                return;
            } else {
                docs[m_docIndex].WorkingFileName = SaveDlg.FileName;
                Save(SaveDlg.FileName, !m_disableThreads);
            }
        }

        /// <summary>
        /// Applies a selection operation with its own undo step. The old selection is recorded
        /// first, and if the selector reports failure that step is executed at once, restoring the
        /// selection and removing the entry.
        /// </summary>
        private void tsmiSelectorClick(object sender, EventArgs e) {
            if (docs[m_docIndex].FirstSelectedIndex < 0 || docs[m_docIndex].Selection == null) {
                return;
            }

            Selector s = (Selector)((ToolStripMenuItem)sender).Tag;
            Document Doc = docs[m_docIndex];

            Doc.BeginUndoAdd();
            Doc.Undos.Add(new Undos.RestoreSelection(s.UndoText, Doc, true));
            Doc.EndUndoAdd();

            if (s.Execute(Doc.Selection, Doc, new NORDENEXProgressUpdate(SetProgress))) {
                renderingSystem.UpdateSelection(docs[m_docIndex]);
            } else {
                tsmiUndo_Click(tsmiUndo, null);
            }

            this.ProgBar.Visible = false;
        }

        /// <summary>
        /// Opens the shader editor modally; reachable only through the hidden Debug menu.
        /// </summary>
        private void tsmiShaderEditor_Click(object sender, EventArgs e) {
            using (ShaderForm shForm = new ShaderForm(renderingSystem, this)) {
                shForm.ShowDialog();
            }
        }

        /// <summary>
        /// Toggles the shifting background option and pushes it to the layout.
        /// </summary>
        private void tsmiShiftingBG_Click(object sender, EventArgs e) {
            ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
            tsmi.Checked = !tsmi.Checked;
            m_ro.ShiftBackground = tsmi.Checked;
            RefreshActiveLayout();
        }

        /// <summary>
        /// Toggles drawing of the image border and pushes it to the layout.
        /// </summary>
        private void tsmiShowBorder_Click(object sender, EventArgs e) {
            ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;

            tsmi.Checked = !tsmi.Checked;
            m_ro.ShowBorder = tsmi.Checked;
            RefreshActiveLayout();
        }

        /// <summary>
        /// Vertical split layouts take the current working area size so both halves fit it.
        /// </summary>
        private void tsmiSplitNMRPL_Click(object sender, EventArgs e) {
            m_activeLayout = new RPLSplitVerticle(renderingSystem, ((DefaultRPLayout)m_defaultLayout).RenderPanel, new NORDENEX.RenderPanels.NormMap(renderingSystem.Device), GetWorkingArea().Size);
            RefreshActiveLayout();
        }

        private void tsmiSplitRPL_Click(object sender, EventArgs e) {
            m_activeLayout = new RPLSplitVerticle(renderingSystem, ((DefaultRPLayout)m_defaultLayout).RenderPanel, new NORDENEX.RenderPanels.Object3D(renderingSystem.Device), GetWorkingArea().Size);
            RefreshActiveLayout();
        }

        /// <summary>
        /// Executes the newest undo entry, updates the menu text, redraws the selected image, list
        /// and selection, and reactivates the current tool so it sees the restored state.
        /// </summary>
        private void tsmiUndo_Click(object sender, EventArgs e) {
            docs[m_docIndex].Undos.Execute(docs[m_docIndex]);
            if (docs[m_docIndex].Undos.HasItems) {
                tsmiUndo.Text = docs[m_docIndex].Undos.GetUndoText();
                tsmiUndo.Enabled = true;
            } else {
                tsmiUndo.Text = "Undo";
                tsmiUndo.Enabled = false;
            }

            UpdateImg(docs[m_docIndex].FirstSelectedIndex, false);

            m_lf.UpdateList();
            renderingSystem.UpdateSelection(docs[m_docIndex]);

            //Restore the hint locks
            if (ActiveTool != null) {
                ActiveTool.Activate(this);
            }

            UpdateSBar();
        }

        private void tsmiWindow_FramesLayers_Click(object sender, EventArgs e) {
            tsmiWindow_FramesLayers.Checked = !tsmiWindow_FramesLayers.Checked;
            m_lf.Visible = tsmiWindow_FramesLayers.Checked;
        }

        /// <summary>
        /// Finds which zoom item was clicked and applies the matching factor from the parallel
        /// array, for example Zoom150MI is index 4, which gives 1.5 and the title suffix "[150%]".
        /// Scroll positions are then reset for the new range.
        /// </summary>
        private void tsmiZoomClick(object sender, EventArgs e) {
            ToolStripMenuItem[] TSMs = { Zoom25MI, Zoom50MI, Zoom75MI, Zoom100MI, Zoom150MI, Zoom200MI, Zoom250MI, Zoom300MI, Zoom400MI, Zoom800MI };
            float[] Vals = { 0.25f, 0.5f, 0.75f, 1.0f, 1.5f, 2.0f, 2.5f, 3.0f, 4.0f, 8.0f };
            for (int i = 0; i < TSMs.Length; i++) {
                if (Object.ReferenceEquals(sender, TSMs[i])) {
                    m_ro.Zoom = Vals[i];
                    RefreshActiveLayout();
                    this.Text = NORDENEXApplication.Name + " [" + Convert.ToString(Vals[i] * 100.0f) + "%]";
                }
            }

            FixScrollBars(true);
        }

        /// <summary>
        /// Reverses Lock on the UI thread: clears the abort flag, re-enables menus and tools, hides
        /// progress, resets the status text, optionally runs FullUpdate, and restores the list
        /// window's recorded visibility.
        /// </summary>
        private void Unlock(bool Update) {
            Locked = false;
            WantActionKill = false;
            menuStrip1.Enabled = true;
            ToolsStrip.Enabled = true;

            ProgBar.Visible = false;
            SBarLbl1.Text = "Ready...";

            if (Update) {
                FullUpdate();
            }

            //Restore the Frames/Layers window's state
            m_lf.Visible = LFWasVisible;
        }

        /// <summary>
        /// Worker threads call this to run Unlock on the UI thread; Invoke waits for it to finish.
        /// </summary>
        private void UnlockCrossThread(bool update) {
            object[] objparams = new object[] { update };
            this.Invoke(UnlockDelegate, objparams);
        }

        /// <summary>
        /// Prepares the renderer for one image: index -1 with images present means image 0, and an
        /// out-of-range index frees the renderer's image textures. It otherwise builds layer
        /// composites in Layers mode, rebuilds render state, fixes scrollbars and keeps the
        /// selection mask matched to the canvas size.
        /// </summary>
        unsafe private void UpdateImg(int index, bool ResetScroll) {
            Document Doc = docs[m_docIndex];
            if (-1 == index && Doc.Images.Count > 0) {
                index = 0;
            }

            if (index < 0 || index >= Doc.Images.Count) {
                renderingSystem.FreeStateTextures();
            } else {
                int width, height;
                // Only the width and height returned here are used.
                Doc.Images.GetDataPointer(index, out width, out height);
                UpdateSBar();

                if (Doc.WorkingMode == Document.eWorkingMode.Layers) {
                    // Layers mode draws through background and foreground composites, so both are
                    // rebuilt; failure shows a message but continues.
                    if (NORDENEXReturnCode.Success != renderingSystem.MakeBGImage(docs[m_docIndex]) || NORDENEXReturnCode.Success != renderingSystem.MakeFGImage(docs[m_docIndex])) {
                        MessageBox.Show("Render Engine Error\n\nFailed to create image. This may occur because you are out of video memory or your working image is too large for the internal hardware texture constraints.", NORDENEXApplication.Name, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                //Force an update, this ensures interactive mods get init'd
                if (!renderingSystem.InitState(ActiveTool, docs[m_docIndex])) {
                    MessageBox.Show(this, "Render Engine Error\n\nFailed to create image");
                }

                FixScrollBars(ResetScroll);

                int imgW, imgH;
                if (Doc.WorkingMode == Document.eWorkingMode.Layers) {
                    imgW = Doc.Images.GetLargestWidth();
                    imgH = Doc.Images.GetLargestHeight();
                } else {
                    imgW = width;
                    imgH = height;
                }

                // A missing selection, or one sized for another canvas, is replaced by a new
                // selection of the current canvas size. For example switching from a 64x64 frame
                // to a 128x32 frame creates a 128x32 selection.
                if (Doc.Selection == null || Doc.Selection.CanvasWidth != imgW || Doc.Selection.CanvasHeight != imgH) {
                    Doc.Selection = new NORDENEXSelection(imgW, imgH);
                    //Force a new selection bitmap to be created
                    renderingSystem.Device.FreeTexture(RenderingSystem.SelectionTextureName);
                }
            }

            return;
        }

        /// <summary>
        /// Shows image memory in whole MB by integer division; below 1 MB it says "&lt; 1 MB". For
        /// example 3,500,000 bytes shows 3 MB.
        /// </summary>
        private void UpdateSBar() {
            long MemUsage = docs[m_docIndex].Images.GetMemoryUsage();

            if (0 == MemUsage) {
                MemLbl.Text = "Image Memory Usage: 0 MB";
                return;
            }

            if (MemUsage < 1024 * 1024) {
                MemLbl.Text = "Image Memory Usage: < 1 MB";
                return;
            }

            MemLbl.Text = "Image Memory Usage: " + Convert.ToString(MemUsage / 1024 / 1024) + " MB";
        }

        /// <summary>
        /// Lets other windows and tools push the document's selection into the renderer.
        /// </summary>
        public void UpdateSelection() {
            renderingSystem.UpdateSelection(docs[m_docIndex]);
        }

        public ScrollBar VerticalScrollBar {
            get { return sbVerticle; }
        }

        /// <summary>
        /// Syncs the Hints check mark with the real window state each time the Window menu opens.
        /// </summary>
        private void WindowMI_DropDownOpening(object sender, EventArgs e) {
            tsmiHintsWindow.Checked = m_hintsForm.Visible;
        }
    }
}
