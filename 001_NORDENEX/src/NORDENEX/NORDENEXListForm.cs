/*
 * A tool window that lists the active document's images as owner-drawn rows on one tab and its
 * saved selections as thumbnail tiles on another, with a bottom toolbar to add, duplicate, delete,
 * reorder and select images. SetActiveDocument must run before most handlers, since they use m_doc
 * without a null check. Which rows are selected lives in the document's SelectedImageIndices, not
 * in the ListBox: clicks are copied into it, the ListBox selection is then cleared, and DrawItem
 * paints the highlight from it. Changes are passed to the owning MainForm through FullUpdate,
 * UpdateSelection or DocumentIndicesUpdated.
 */
using NORDENEX.Base;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace NORDENEX {
    class NORDENEXListForm : Form {
        IContainer components;
        /// <summary>
        /// Holds one 64x64 thumbnail per saved selection. SelectionAdded appends to it in step with
        /// lvSelections, so a tile's image index equals its position here.
        /// </summary>
        System.Windows.Forms.ImageList imageListSelections;
        System.Windows.Forms.ImageList imageListTabs;
        ToolStrip toolStrip1;
        ToolStripDropDownButton tsbAdd;
        ToolStripMenuItem tsmiAddLayer, tsmiAddNewImage, tsmiAddText;
        ToolStripButton tsbDuplicate, DeleteBtn, tsbMoveUp, tsbMoveDown;
        ToolStripDropDownButton toolStripDropDownButton1;
        ToolStripMenuItem tsmiSelectAll, tsmiInvertSelection;
        TabControl tabControl1;
        TabPage tpImgList;
        ListBox lbImages;
        TabPage tabPage2;
        ListView lvSelections;
        Document m_doc;
        /// <summary>
        /// The parent passed to the constructor, cast to MainForm. A parent of any other type makes
        /// the constructor throw InvalidCastException.
        /// </summary>
        MainForm mainfrm;
        /// <summary>
        /// While true, lbImages_SelectedIndexChanged returns at once, so clearing or rebuilding the
        /// ListBox from code does not feed back into the document's selection.
        /// </summary>
        bool m_ignoreLBMessages;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NORDENEXListForm));
            imageListSelections = new System.Windows.Forms.ImageList(components);
            imageListTabs = new System.Windows.Forms.ImageList(components);
            toolStrip1 = new ToolStrip();
            tsbAdd = new ToolStripDropDownButton();
            tsmiAddLayer = new ToolStripMenuItem();
            tsmiAddNewImage = new ToolStripMenuItem();
            tsmiAddText = new ToolStripMenuItem();
            tsbDuplicate = new ToolStripButton();
            DeleteBtn = new ToolStripButton();
            tsbMoveUp = new ToolStripButton();
            tsbMoveDown = new ToolStripButton();
            toolStripDropDownButton1 = new ToolStripDropDownButton();
            tsmiSelectAll = new ToolStripMenuItem();
            tsmiInvertSelection = new ToolStripMenuItem();
            tabControl1 = new TabControl();
            tpImgList = new TabPage();
            lbImages = new ListBox();
            tabPage2 = new TabPage();
            lvSelections = new ListView();
            toolStrip1.SuspendLayout();
            tabControl1.SuspendLayout();
            tpImgList.SuspendLayout();
            tabPage2.SuspendLayout();
            SuspendLayout();
            // imageListSelections
            imageListSelections.ColorDepth = ColorDepth.Depth32Bit;
            imageListSelections.ImageSize = new Size(64, 64);
            imageListSelections.TransparentColor = Color.Transparent;
            // imageListTabs
            imageListTabs.ImageStream = (ImageListStreamer)resources.GetObject("imageListTabs.ImageStream");
            imageListTabs.TransparentColor = Color.Transparent;
            imageListTabs.Images.SetKeyName(0, "selectionObj16.png");
            // toolStrip1
            toolStrip1.Dock = DockStyle.Bottom;
            toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new ToolStripItem[] { tsbAdd, tsbDuplicate, DeleteBtn, tsbMoveUp, tsbMoveDown, toolStripDropDownButton1 });
            toolStrip1.LayoutStyle = ToolStripLayoutStyle.Flow;
            toolStrip1.Location = new Point(0, 343);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new Size(254, 23);
            toolStrip1.TabIndex = 16;
            toolStrip1.Text = "toolStrip1";
            toolStrip1.MouseEnter += new EventHandler(ListForm_MouseEnter);
            // tsbAdd
            tsbAdd.DisplayStyle = ToolStripItemDisplayStyle.Image;
            tsbAdd.DropDownItems.AddRange(new ToolStripItem[] { tsmiAddLayer, tsmiAddNewImage, tsmiAddText });
            tsbAdd.Image = (Image)resources.GetObject("tsbAdd.Image");
            tsbAdd.ImageTransparentColor = Color.Magenta;
            tsbAdd.Name = "tsbAdd";
            tsbAdd.Size = new Size(29, 20);
            tsbAdd.Text = "Add new image...";
            tsbAdd.DropDownOpening += new EventHandler(tsbAdd_DropDownOpening);
            // tsmiAddLayer
            tsmiAddLayer.Name = "tsmiAddLayer";
            tsmiAddLayer.Size = new Size(229, 22);
            tsmiAddLayer.Text = "Add new layer";
            tsmiAddLayer.Visible = false;
            tsmiAddLayer.Click += new EventHandler(tsmiAddLayer_Click);
            // tsmiAddNewImage
            tsmiAddNewImage.Name = "tsmiAddNewImage";
            tsmiAddNewImage.Size = new Size(229, 22);
            tsmiAddNewImage.Text = "Add new solid color image...";
            tsmiAddNewImage.Click += new EventHandler(tsiModifierClick);
            // tsmiAddText
            tsmiAddText.Name = "tsmiAddText";
            tsmiAddText.ShortcutKeys = ((Keys)((Keys.Control | Keys.T)));
            tsmiAddText.Size = new Size(229, 22);
            tsmiAddText.Text = "Add new text image...";
            tsmiAddText.Click += new EventHandler(tsmiAddText_Click);
            // tsbDuplicate
            tsbDuplicate.DisplayStyle = ToolStripItemDisplayStyle.Image;
            tsbDuplicate.Image = (Image)resources.GetObject("tsbDuplicate.Image");
            tsbDuplicate.ImageTransparentColor = Color.Magenta;
            tsbDuplicate.Name = "tsbDuplicate";
            tsbDuplicate.Size = new Size(23, 20);
            tsbDuplicate.Text = "Duplicate selected image(s)";
            tsbDuplicate.Click += new EventHandler(tsiModifierClick);
            // DeleteBtn
            DeleteBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            DeleteBtn.Image = (Image)resources.GetObject("DeleteBtn.Image");
            DeleteBtn.ImageTransparentColor = Color.Magenta;
            DeleteBtn.Name = "DeleteBtn";
            DeleteBtn.Size = new Size(23, 20);
            DeleteBtn.Text = "Delete selected image(s)";
            DeleteBtn.Click += new EventHandler(DeleteBtn_Click);
            // tsbMoveUp
            tsbMoveUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            tsbMoveUp.Image = (Image)resources.GetObject("tsbMoveUp.Image");
            tsbMoveUp.ImageTransparentColor = Color.Magenta;
            tsbMoveUp.Name = "tsbMoveUp";
            tsbMoveUp.Size = new Size(23, 20);
            tsbMoveUp.Text = "Move selected image up";
            tsbMoveUp.Click += new EventHandler(tsiModifierClick);
            // tsbMoveDown
            tsbMoveDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
            tsbMoveDown.Image = (Image)resources.GetObject("tsbMoveDown.Image");
            tsbMoveDown.ImageTransparentColor = Color.Magenta;
            tsbMoveDown.Name = "tsbMoveDown";
            tsbMoveDown.Size = new Size(23, 20);
            tsbMoveDown.Text = "Move selected image down";
            tsbMoveDown.Click += new EventHandler(tsiModifierClick);
            // toolStripDropDownButton1
            toolStripDropDownButton1.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripDropDownButton1.DropDownItems.AddRange(new ToolStripItem[] { tsmiSelectAll, tsmiInvertSelection });
            toolStripDropDownButton1.Image = (Image)resources.GetObject("toolStripDropDownButton1.Image");
            toolStripDropDownButton1.ImageTransparentColor = Color.Magenta;
            toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            toolStripDropDownButton1.Size = new Size(29, 20);
            toolStripDropDownButton1.Text = "More options...";
            // tsmiSelectAll
            tsmiSelectAll.Name = "tsmiSelectAll";
            tsmiSelectAll.Size = new Size(161, 22);
            tsmiSelectAll.Text = "Select all images";
            tsmiSelectAll.Click += new EventHandler(tsmiSelectAll_Click);
            // tsmiInvertSelection
            tsmiInvertSelection.Name = "tsmiInvertSelection";
            tsmiInvertSelection.Size = new Size(161, 22);
            tsmiInvertSelection.Text = "Invert Selection";
            tsmiInvertSelection.Click += new EventHandler(tsmiInvertSelection_Click);
            // tabControl1
            tabControl1.Controls.Add(tpImgList);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.ImageList = imageListTabs;
            tabControl1.Location = new Point(0, 0);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(254, 343);
            tabControl1.TabIndex = 17;
            tabControl1.SelectedIndexChanged += new EventHandler(tabControl1_SelectedIndexChanged);
            tabControl1.MouseEnter += new EventHandler(ListForm_MouseEnter);
            // tpImgList
            tpImgList.Controls.Add(lbImages);
            tpImgList.Location = new Point(4, 23);
            tpImgList.Name = "tpImgList";
            tpImgList.Padding = new Padding(3);
            tpImgList.Size = new Size(246, 316);
            tpImgList.TabIndex = 0;
            tpImgList.Text = "Frames (0)";
            tpImgList.UseVisualStyleBackColor = true;
            // lbImages
            lbImages.Dock = DockStyle.Fill;
            lbImages.DrawMode = DrawMode.OwnerDrawFixed;
            lbImages.FormattingEnabled = true;
            lbImages.IntegralHeight = false;
            lbImages.ItemHeight = 48;
            lbImages.Location = new Point(3, 3);
            lbImages.Name = "lbImages";
            lbImages.Size = new Size(240, 310);
            lbImages.TabIndex = 1;
            lbImages.DrawItem += new DrawItemEventHandler(lbImages_DrawItem);
            lbImages.SelectedIndexChanged += new EventHandler(lbImages_SelectedIndexChanged);
            lbImages.MouseEnter += new EventHandler(ListForm_MouseEnter);
            // tabPage2
            tabPage2.Controls.Add(lvSelections);
            tabPage2.ImageIndex = 0;
            tabPage2.Location = new Point(4, 23);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new Padding(3);
            tabPage2.Size = new Size(246, 316);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "Selections";
            tabPage2.UseVisualStyleBackColor = true;
            // lvSelections
            lvSelections.Dock = DockStyle.Fill;
            lvSelections.HideSelection = false;
            lvSelections.LargeImageList = imageListSelections;
            lvSelections.Location = new Point(3, 3);
            lvSelections.MultiSelect = false;
            lvSelections.Name = "lvSelections";
            lvSelections.Size = new Size(240, 310);
            lvSelections.TabIndex = 0;
            lvSelections.TileSize = new Size(70, 64);
            lvSelections.UseCompatibleStateImageBehavior = false;
            lvSelections.View = View.Tile;
            lvSelections.SelectedIndexChanged += new EventHandler(lvSelections_SelectedIndexChanged);
            // NORDENEXListForm
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(254, 366);
            ControlBox = false;
            Controls.Add(tabControl1);
            Controls.Add(toolStrip1);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            MaximumSize = new Size(400, 65535);
            MinimumSize = new Size(200, 200);
            Name = "NORDENEXListForm";
            ShowInTaskbar = false;
            Text = "Images";
            MouseEnter += new EventHandler(ListForm_MouseEnter);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            tabControl1.ResumeLayout(false);
            tpImgList.ResumeLayout(false);
            tabPage2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        public NORDENEXListForm(Form parent) {
            InitializeComponent();
            m_doc = null;
            mainfrm = (MainForm)parent;
            m_ignoreLBMessages = false;
            // These tags carry the DocumentModifier objects that tsiModifierClick casts and runs.
            // Each of the four items wired to that handler gets its tag here.
            tsmiAddNewImage.Tag = new NORDENEX.Modifiers.AddNewSolidImage(255);
            tsbMoveDown.Tag = new NORDENEX.Modifiers.MoveImageDown();
            tsbMoveUp.Tag = new NORDENEX.Modifiers.MoveImageUp();
            tsbDuplicate.Tag = new NORDENEX.Modifiers.DuplicateSelected();
        }

        void DeleteBtn_Click(object sender, EventArgs e) {
            // Index 1 is the Selections tab, where delete removes saved selections instead of
            // images.
            if (tabControl1.SelectedIndex == 1) {
                DeleteSelectedSelections();
                return;
            }
            int fidx = m_doc.FirstSelectedIndex;
            int numsel = m_doc.SelectedImageIndices.Count;
            if (numsel == 0)
                return;
            m_doc.Undos.BeginAdd(m_doc);
            // The label is plural for more than one image, e.g. 3 selected gives "Undo deleting
            // images".
            string group = "Undo deleting image" + (numsel > 1 ? "s" : "");
            // Walks from the last index down, so deleting index i never shifts the selected
            // indices still to be visited. Each deletion is preceded by an InsertImage undo for
            // the same index, and all of them share one group label.
            for (int i = m_doc.Images.Count - 1; i >= 0; i--) {
                if (m_doc.SelectedImageIndices.Contains(i)) {
                    m_doc.Undos.Add(new NORDENEX.Undos.InsertImage(group, m_doc, i));
                    m_doc.Images.Delete(i);
                }
            }
            m_doc.EndUndoAdd();
            m_doc.SelectedImageIndices.Clear();
            // Keeps the old first selected index if it still exists, otherwise falls back to 0.
            // Example: with images 0..4 and {3,4} selected, 3 images remain, fidx 3 >= 3, so image
            // 0 becomes selected. If no images remain, nothing is selected.
            if (fidx >= m_doc.Images.Count) {
                if (m_doc.Images.Count > 0)
                    m_doc.SelectedImageIndices.Add(0);
            } else
                m_doc.SelectedImageIndices.Add(fidx);
            FullUpdate();
            mainfrm.FullUpdate();
        }

        void DeleteSelectedSelections() {
            // Always takes the first selected tile and removes the same index from SelectionList
            // and lvSelections, so the two stay aligned. The entry is cleared before it is
            // removed.
            while (lvSelections.SelectedIndices.Count > 0) {
                int idx = lvSelections.SelectedIndices[0];
                m_doc.SelectionList[idx].Clear();
                m_doc.SelectionList.RemoveAt(idx);
                lvSelections.Items.RemoveAt(idx);
            }
        }

        void FullUpdate() {
            int imgcount = m_doc.Images.Count;
            if (m_doc.WorkingMode == Document.eWorkingMode.Layers)
                tpImgList.Text = "Layers (" + Convert.ToString(imgcount) + ")";
            else
                tpImgList.Text = "Frames (" + Convert.ToString(imgcount) + ")";
            // The items are only placeholders, one per image. The visible text comes from the
            // document in lbImages_DrawItem.
            lbImages.Items.Clear();
            for (int i = 0; i < imgcount; i++)
                lbImages.Items.Add(string.Format("Image{0}", i));
            Refresh();
        }

        void lbImages_DrawItem(object sender, DrawItemEventArgs e) {
            // Skips paints for indices the document no longer has, or that arrive before a
            // document is set.
            if (m_doc == null || e.Index < 0 || e.Index >= m_doc.Images.Count)
                return;
            string liststr = m_doc.WorkingMode == Document.eWorkingMode.Layers ? "Layer" : "Frame";
            string name = m_doc.Images.GetName(e.Index);
            // Example: an image named "bg" at index 2 in Layers mode, 32x16, with a 100 ms delay
            // draws as "bg", then on a new line "Layer2, 32x16, 100 ms".
            string istr = string.Format("{0}{1}{2}, {3}x{4}, {5} ms", string.IsNullOrEmpty(name) ? string.Empty : (name + "\r\n"), liststr, e.Index, m_doc.Images.GetWidth(e.Index), m_doc.Images.GetHeight(e.Index), m_doc.Images.GetFrameDelayMS(e.Index));
            bool selected = m_doc.SelectedImageIndices.Contains(e.Index);
            Brush backbrush = new SolidBrush(lbImages.BackColor);
            Brush forebrush = new SolidBrush(lbImages.ForeColor);
            Brush selbrush = new SolidBrush(Color.Blue);
            if (selected)
                e.Graphics.FillRectangle(selbrush, e.Bounds);
            else
                e.Graphics.FillRectangle(backbrush, e.Bounds);
            // The text starts one row height to the right, leaving a square at the left for the
            // thumbnail. The thumbnail is resized to height by height, which is 48x48 with
            // ItemHeight 48.
            e.Graphics.DrawString(istr, lbImages.Font, forebrush, e.Bounds.Left + e.Bounds.Height, e.Bounds.Top);
            Bitmap bmp = m_doc.Images.GetBitmapResized(e.Index, e.Bounds.Height, e.Bounds.Height, false);
            e.Graphics.DrawImage(bmp, e.Bounds.Location);
            // The resized bitmap and all three brushes are created on every paint and disposed
            // here.
            bmp.Dispose();
            backbrush.Dispose();
            forebrush.Dispose();
            selbrush.Dispose();
        }

        void lbImages_SelectedIndexChanged(object sender, EventArgs e) {
            if (m_ignoreLBMessages)
                return;
            if (lbImages.SelectedIndex == -1) {
                m_doc.SelectedImageIndices.Clear();
                lbImages.Refresh();
                SelectionIndicesUpdated(true);
                return;
            }
            // With neither Control alone nor Shift alone held, a click replaces the document
            // selection. With either held, the index is added. Shift adds one index, not a range.
            if (Control.ModifierKeys != Keys.Control && Control.ModifierKeys != Keys.Shift)
                m_doc.SelectedImageIndices.Clear();
            m_doc.SelectedImageIndices.Add(lbImages.SelectedIndex);
            // Clearing the ListBox's own selection raises this handler again with index -1. The
            // flag stops that call from wiping the document selection just set.
            m_ignoreLBMessages = true;
            lbImages.SelectedIndices.Clear();
            m_ignoreLBMessages = false;
            lbImages.Refresh();
            SelectionIndicesUpdated(true);
        }

        void ListForm_MouseEnter(object sender, EventArgs e) {
            this.Focus();
        }

        void lvSelections_SelectedIndexChanged(object sender, EventArgs e) {
            m_doc.Selection.Clear();
            if (lvSelections.SelectedIndices.Count == 1) {
                // A new NORDENEXSelection built from the chosen saved entry replaces the current
                // one. Its canvas is sized to the largest image in Layers mode, or to the first
                // selected image otherwise.
                m_doc.Selection = new NORDENEXSelection(m_doc.SelectionList[lvSelections.SelectedIndices[0]], false);
                if (Document.eWorkingMode.Layers == m_doc.WorkingMode)
                    m_doc.Selection.ResizeCanvas(m_doc.Images.GetLargestWidth(), m_doc.Images.GetLargestHeight());
                else {
                    int w = m_doc.Images.GetWidth(m_doc.FirstSelectedIndex);
                    int h = m_doc.Images.GetHeight(m_doc.FirstSelectedIndex);
                    m_doc.Selection.ResizeCanvas(w, h);
                }
            }
            mainfrm.UpdateSelection();
        }

        internal void SelectionAdded() {
            // Assumes the selection just added is the last entry of SelectionList.
            imageListSelections.Images.Add(m_doc.SelectionList[m_doc.SelectionList.Count - 1].MakeBitmapThumbnail(imageListSelections.ImageSize));
            lvSelections.Items.Add(string.Empty, imageListSelections.Images.Count - 1);
        }

        void SelectionIndicesChanged() {
            SelectionIndicesUpdated(true);
        }

        void SelectionIndicesUpdated(bool tellMainForm) {
            // Moving up or down is enabled only when exactly one image is selected.
            bool hassingle = m_doc.SelectedImageIndices.Count == 1;
            if (!hassingle) {
                tsbMoveUp.Enabled = false;
                tsbMoveDown.Enabled = false;
            } else {
                tsbMoveUp.Enabled = true;
                tsbMoveDown.Enabled = true;
            }
            if (tellMainForm)
                mainfrm.DocumentIndicesUpdated(false);
        }

        public void SetActiveDocument(Document ActiveDoc) {
            m_doc = ActiveDoc;
            FullUpdate();
        }

        void tabControl1_SelectedIndexChanged(object sender, EventArgs e) {
            for (int i = 0; i < toolStrip1.Items.Count; i++)
                toolStrip1.Items[i].Enabled = tabControl1.SelectedIndex != 1;
            DeleteBtn.Enabled = true;
        }

        void tsbAdd_DropDownOpening(object sender, EventArgs e) {
            // Add layer shows only in Layers mode and solid image only in Frames mode. The text
            // item is always shown.
            tsmiAddLayer.Visible = m_doc.WorkingMode == Document.eWorkingMode.Layers;
            tsmiAddNewImage.Visible = m_doc.WorkingMode == Document.eWorkingMode.Frames;
        }

        void tsiModifierClick(object sender, EventArgs e) {
            if (m_doc == null)
                return;
            ToolStripItem tsi = (ToolStripItem)sender;
            DocumentModifier mod = (DocumentModifier)tsi.Tag;
            bool listRebuilt = false;
            int images = m_doc.Images.Count;
            EOUniqueIntegerList oldsel = (EOUniqueIntegerList)m_doc.SelectedImageIndices.Clone();
            mod.Execute(m_doc, Modifier.ExecuteFlags.None);
            // If the image count is unchanged, the rows are only repainted. Otherwise the list is
            // rebuilt and MainForm is notified.
            if (images == m_doc.Images.Count)
                Refresh();
            else {
                FullUpdate();
                SelectionIndicesUpdated(true);
                listRebuilt = true;
            }
            // A selection change, judged by Equals against the clone taken before the modifier
            // ran, is still reported when the list was not rebuilt.
            if (!((object)oldsel).Equals(m_doc.SelectedImageIndices) && !listRebuilt)
                SelectionIndicesUpdated(true);
        }

        void tsmiAddLayer_Click(object sender, EventArgs e) {
            // The new image goes to index 0, sized to the largest image, and the undo range 0..0
            // deletes exactly that image.
            m_doc.Images.Insert(0, m_doc.Images.LargestImageDimensions, 0u, string.Empty);
            m_doc.BeginUndoAdd();
            m_doc.Undos.Add(new NORDENEX.Undos.DeleteImageRange("Undo new layer", 0, 0));
            m_doc.EndUndoAdd();
            mainfrm.FullUpdate();
        }

        void tsmiAddText_Click(object sender, EventArgs e) {
            using (NORDENEX.Forms.AddText dlg = new NORDENEX.Forms.AddText()) {
                if (dlg.ShowDialog() == DialogResult.OK) {
                    Bitmap bmp = dlg.Bitmap;
                    // The dialog's bitmap is appended last and disposed after it is added, so the
                    // undo range is the last index only.
                    m_doc.Images.AddBitmap(bmp, string.Empty);
                    bmp.Dispose();
                    m_doc.BeginUndoAdd();
                    m_doc.Undos.Add(new NORDENEX.Undos.DeleteImageRange("Undo text image creation", m_doc.Images.Count - 1, m_doc.Images.Count - 1));
                    m_doc.EndUndoAdd();
                    mainfrm.FullUpdate();
                }
            }
        }

        void tsmiInvertSelection_Click(object sender, EventArgs e) {
            // Example: with 4 images and {1,3} selected, the result is {0,2}.
            EOUniqueIntegerList oldsel = (EOUniqueIntegerList)m_doc.SelectedImageIndices.Clone();
            m_doc.SelectedImageIndices.Clear();
            for (int i = 0; i < m_doc.Images.Count; i++)
                if (!oldsel.Contains(i))
                    m_doc.SelectedImageIndices.Add(i);
            Refresh();
            SelectionIndicesUpdated(true);
        }

        void tsmiSelectAll_Click(object sender, EventArgs e) {
            int oldsel = m_doc.FirstSelectedIndex;
            m_doc.SelectedImageIndices.Clear();
            for (int i = 0; i < m_doc.Images.Count; i++)
                m_doc.SelectedImageIndices.Add(i);
            lbImages.Refresh();
            // MainForm is notified only when the first selected index before the change was not 0.
            SelectionIndicesUpdated(oldsel != 0);
        }

        public void UpdateList() {
            int imgcount = m_doc.Images.Count;
            if (m_doc.WorkingMode == Document.eWorkingMode.Layers)
                tpImgList.Text = "Layers (" + Convert.ToString(imgcount) + ")";
            else
                tpImgList.Text = "Frames (" + Convert.ToString(imgcount) + ")";
            // Same rebuild as FullUpdate, but with the flag set, so clearing the items cannot
            // change the document's selection.
            m_ignoreLBMessages = true;
            lbImages.Items.Clear();
            for (int i = 0; i < imgcount; i++)
                lbImages.Items.Add(string.Format("Image{0}", i));
            m_ignoreLBMessages = false;
            Refresh();
        }
    }
}
