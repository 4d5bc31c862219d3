/*
 * Hosts forms as tabs. Each tab is a header panel in flpTop, holding a title label and a close
 * label, plus its form in panCont at the same index. Tabs are found by their title text, and
 * scanedPath keeps the titles in order of last activation, with the shown tab first. Activating a
 * tab colours its header, shows its form and removes its hover and click handlers, and hiding it
 * does the reverse, so inactive headers react to the mouse. Closing the shown tab disposes its
 * form and shows the one activated before it.
 */
namespace MyControl
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    #endregion

    public class MyTabControl : System.Windows.Forms.UserControl
    {
        /// <summary>  
        /// 选项卡所在容器  
        /// </summary>  
        private System.Windows.Forms.FlowLayoutPanel flpTop;
        /// <summary>
        /// Holds the tab forms in the same order as the headers in flpTop, so index i in one
        /// matches index i in the other; every lookup below relies on this.
        /// </summary>
        private System.Windows.Forms.Panel panCont;
        private System.Windows.Forms.Panel panSpliter;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 已打开的页
        /// </summary>
        private List<string> scanedPath = new List<string>();

        /// <summary>  
        /// 构造函数  
        /// </summary>  
        public MyTabControl()
        {
            InitializeComponent();
        }

        /// <summary>  
        /// 添加一个tab  
        /// </summary>  
        /// <param name="text">选项卡标题</param>  
        /// <param name="form">窗体</param>  
        public void AddTab(string text, Form form)
        {
            // The shown tab is hidden first, while scanedPath[0] still names it, and only then
            // does the new title go to the front.
            if (scanedPath.Count > 0)
            {
                Hidden_Current();
                scanedPath.Insert(0, text);
            }
            else
            {
                scanedPath.Add(text);
            }
            // A Form can only be added to panCont once it is no longer top level; Dock Fill then
            // sizes it to the panel.
            form.TopLevel = false;
            form.Location = new Point(0, 49);
            form.Dock = DockStyle.Fill;
            panCont.Controls.Add(form);
            form.Show();


            Label lblText = new Label()
            {
                AutoSize = true,
                Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)))),
                Location = new System.Drawing.Point(10, 4),
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                Margin = new System.Windows.Forms.Padding(0),
                Text = text
            };

            // Becomes Controls[1] of the header, which lblClose_Click matches against; its bold
            // font is created here and disposed when the tab closes.
            Label lblClose = new Label()
            {
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Margin = new System.Windows.Forms.Padding(0, 0, 0, 0),
                AutoSize = false,
                Size = new Size(20, 20),
                Text = "×",
                Font = new System.Drawing.Font(lblText.Font.FontFamily, lblText.Font.Size, System.Drawing.FontStyle.Bold)
            };
            lblClose.Click += new EventHandler(lblClose_Click);
            lblClose.MouseDown += new MouseEventHandler(lblClose_MouseDown);
            lblClose.MouseUp += new MouseEventHandler(lblClose_MouseUp);
            lblClose.MouseLeave += new EventHandler(lblClose_MouseLeave);
            lblClose.MouseMove += new MouseEventHandler(lblClose_MouseMove);

            Panel panTab = new Panel()
            {
                Margin = new System.Windows.Forms.Padding(0),
                AutoSize = false,
            };
            panTab.Controls.Add(lblText);
            panTab.Controls.Add(lblClose);
            // The new header starts in the active colours and without the inactive-tab handlers,
            // because the new tab is the shown one.
            panTab.BackColor = Color.FromArgb(0, 122, 204);
            panTab.ForeColor = Color.White;

            flpTop.Controls.Add(panTab);

            // The close label sits at x 78 or more: a title 40 pixels wide gives 50, raised to 78
            // for a header 100 wide, while a 90-pixel title gives 100 and a header 122 wide.
            if (lblText.Width + 10 <= 78)
            {
                lblClose.Location = new Point(78, 2);
            }
            else
            {
                lblClose.Location = new Point(lblText.Width + 10, 2);
            }
            panTab.Size = new System.Drawing.Size(lblClose.Location.X + 22, 24);
            lblClose.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Right))));

            // Turns the splitter blue now that a tab exists.
            SetSpliterColor();
        }

        private void Display_Previous()
        {
            // Activates the tab now named by scanedPath[0] after the shown one was closed, leaving
            // the order of scanedPath as it is.
            for (int i = 0; i < flpTop.Controls.Count; i++)
            {
                if (flpTop.Controls[i].Controls[0].Text == scanedPath[0])
                {
                    flpTop.Controls[i].BackColor = Color.FromArgb(0, 122, 204);
                    flpTop.Controls[i].ForeColor = Color.White;
                    panCont.Controls[i].Visible = true;
                    Control lblTxt = flpTop.Controls[i].Controls[0];
                    // The shown tab ignores hover and clicks until Hidden_Current attaches these
                    // handlers again.
                    lblTxt.MouseMove -= new MouseEventHandler(lblText_MouseMove);
                    lblTxt.MouseLeave -= new EventHandler(lblText_MouseLeave);
                    lblTxt.Click -= new EventHandler(lblText_Click);
                    flpTop.Controls[i].MouseLeave -= new EventHandler(panTab_MouseLeave);
                    flpTop.Controls[i].MouseMove -= new MouseEventHandler(panTab_MouseMove);
                    flpTop.Controls[i].MouseDown -= new MouseEventHandler(panTab_MouseDown);
                    break;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void Hidden_Current()
        {
            // Greys the header of the tab named by scanedPath[0], hides its form and attaches the
            // hover and click handlers. It needs at least one open tab, since scanedPath[0] is
            // read directly.
            for (int i = 0; i < flpTop.Controls.Count; i++)
            {
                if (flpTop.Controls[i].Controls[0].Text == scanedPath[0])
                {
                    flpTop.Controls[i].BackColor = SystemColors.Control;
                    flpTop.Controls[i].ForeColor = SystemColors.ControlText;
                    panCont.Controls[i].Visible = false;
                    Control lblTxt = flpTop.Controls[i].Controls[0];
                    lblTxt.MouseMove += new MouseEventHandler(lblText_MouseMove);
                    lblTxt.MouseLeave += new EventHandler(lblText_MouseLeave);
                    lblTxt.Click += new EventHandler(lblText_Click);
                    flpTop.Controls[i].MouseLeave += new EventHandler(panTab_MouseLeave);
                    flpTop.Controls[i].MouseMove += new MouseEventHandler(panTab_MouseMove);
                    flpTop.Controls[i].MouseDown += new MouseEventHandler(panTab_MouseDown);
                    break;
                }
            }
        }

        /// <summary>
        /// flpTop holds the headers in the top 17 pixels, panSpliter draws a one-pixel line under
        /// it and panCont fills the rest from y 18.
        /// </summary>
        private void InitializeComponent()
        {
            this.panCont = new System.Windows.Forms.Panel();
            this.flpTop = new System.Windows.Forms.FlowLayoutPanel();
            this.panSpliter = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panCont
            // 
            this.panCont.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panCont.Location = new System.Drawing.Point(0, 18);
            this.panCont.Margin = new System.Windows.Forms.Padding(0);
            this.panCont.Name = "panCont";
            this.panCont.Size = new System.Drawing.Size(700, 231);
            this.panCont.TabIndex = 1;
            // 
            // flpTop
            // 
            this.flpTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flpTop.Location = new System.Drawing.Point(0, 0);
            this.flpTop.Margin = new System.Windows.Forms.Padding(0);
            this.flpTop.Name = "flpTop";
            this.flpTop.Size = new System.Drawing.Size(700, 17);
            this.flpTop.TabIndex = 2;
            // 
            // panSpliter
            // 
            this.panSpliter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panSpliter.Location = new System.Drawing.Point(0, 17);
            this.panSpliter.Margin = new System.Windows.Forms.Padding(0);
            this.panSpliter.Name = "panSpliter";
            this.panSpliter.Size = new System.Drawing.Size(700, 1);
            this.panSpliter.TabIndex = 3;
            // 
            // MyTabControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panSpliter);
            this.Controls.Add(this.flpTop);
            this.Controls.Add(this.panCont);
            this.Name = "MyTabControl";
            this.Size = new System.Drawing.Size(700, 250);
            this.ResumeLayout(false);

        }

        /// <summary>  
        /// 是否已存在路径  
        /// </summary>  
        public bool IsExist(string text)
        {
            // Compares titles exactly; AddTab does not check for an existing title itself.
            foreach (string s in scanedPath)
            {
                if (s == text)
                {
                    return true;
                }
            }
            return false;
        }

        private void lblClose_Click(object sender, EventArgs e)
        {
            Label lbl = sender as Label;
            for (int i = 0; i < flpTop.Controls.Count; i++)
            {
                // The header is found by its close label, Controls[1], and its form by the same
                // index in panCont.
                if (sender.Equals(flpTop.Controls[i].Controls[1]))
                {
                    Form frm = panCont.Controls[i] as Form;
                    // A form whose Tag reads as true cannot be closed from its tab; a non-null Tag
                    // must be a bool or a string bool.Parse accepts, such as "True".
                    if (frm.Tag != null && bool.Parse(frm.Tag.ToString()))
                    {
                        return;
                    }
                    frm.Close();
                    // Disposing the form also takes it out of panCont, so removing the header at
                    // the same index next keeps both collections aligned.
                    frm.Dispose();
                    string temp = flpTop.Controls[i].Controls[0].Text;
                    flpTop.Controls.RemoveAt(i);
                    // Frees the bold font AddTab made for this close label.
                    lbl.Font.Dispose();
                    for (int j = 0; j < scanedPath.Count; j++)
                    {
                        if (scanedPath[j] == temp)
                        {
                            scanedPath.RemoveAt(j);
                            // Only closing the shown tab changes what is visible: the next title
                            // in scanedPath is shown, or with none left the splitter goes grey.
                            // Closing a hidden tab just drops its title.
                            if (j == 0)
                            {
                                if (scanedPath.Count > 0)
                                {
                                    Display_Previous();
                                }
                                else
                                {
                                    SetSpliterColor();
                                }
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pressed colour; SetStateInCloseLabel keeps it while the pointer moves, until MouseUp
        /// sets the hover colour.
        /// </summary>
        private void lblClose_MouseDown(object sender, MouseEventArgs e)
        {
            Label lblSender = sender as Label;
            lblSender.BackColor = Color.FromArgb(199, 80, 80);
        }

        private void lblClose_MouseLeave(object sender, EventArgs e)
        {
            SetStateInCloseLabel(sender);
        }

        private void lblClose_MouseMove(object sender, MouseEventArgs e)
        {
            SetStateInCloseLabel(sender);
        }

        private void lblClose_MouseUp(object sender, MouseEventArgs e)
        {
            Label lblSender = sender as Label;
            lblSender.BackColor = Color.FromArgb(82, 176, 239);
        }

        private void lblText_Click(object sender, EventArgs e)
        {
            Label lbl = sender as Label;
            // Hides the current tab first, then activates the clicked one and moves its title to
            // the front of scanedPath.
            Hidden_Current();
            for (int i = 0; i < flpTop.Controls.Count; i++)
            {
                if (lbl.Equals(flpTop.Controls[i].Controls[0]))
                {
                    flpTop.Controls[i].BackColor = Color.FromArgb(0, 122, 204);
                    flpTop.Controls[i].ForeColor = Color.White;
                    panCont.Controls[i].Visible = true;
                    Control lblTxt = flpTop.Controls[i].Controls[0];
                    lblTxt.MouseMove -= new MouseEventHandler(lblText_MouseMove);
                    lblTxt.MouseLeave -= new EventHandler(lblText_MouseLeave);
                    lblTxt.Click -= new EventHandler(lblText_Click);
                    flpTop.Controls[i].MouseLeave -= new EventHandler(panTab_MouseLeave);
                    flpTop.Controls[i].MouseMove -= new MouseEventHandler(panTab_MouseMove);
                    flpTop.Controls[i].MouseDown -= new MouseEventHandler(panTab_MouseDown);
                    // The search starts at 1 because index 0 still holds the tab just hidden; a
                    // title already at the front stays there.
                    for (int j = 1; j < scanedPath.Count; j++)
                    {
                        if (scanedPath[j] == lbl.Text)
                        {
                            scanedPath.RemoveAt(j);
                            scanedPath.Insert(0, lbl.Text);
                            break;
                        }
                    }
                    break;
                }
            }
        }

        private void lblText_MouseLeave(object sender, EventArgs e)
        {
            SetStateInTextLabel(sender);
        }

        private void lblText_MouseMove(object sender, MouseEventArgs e)
        {
            SetStateInTextLabel(sender);
        }

        private void panTab_MouseDown(object sender, MouseEventArgs e)
        {
            Panel pan = sender as Panel;
            // A press anywhere on an inactive header goes to its title label's handler, which does
            // not read the null event args.
            lblText_Click(pan.Controls[0], null);
        }

        private void panTab_MouseLeave(object sender, EventArgs e)
        {
            SetStateInTab(sender);
        }

        private void panTab_MouseMove(object sender, MouseEventArgs e)
        {
            SetStateInTab(sender);
        }

        private void SetSpliterColor()
        {
            // Blue while any header exists, grey when none does.
            if (flpTop.Controls.Count == 0)
            {
                if (panSpliter.BackColor != SystemColors.Control)
                {
                    panSpliter.BackColor = SystemColors.Control;
                }
                return;
            }
            else
            {
                if (panSpliter.BackColor != Color.FromArgb(0, 122, 204))
                {
                    panSpliter.BackColor = Color.FromArgb(0, 122, 204);
                }
            }
        }

        private void SetStateInCloseLabel(object sender)
        {
            Label lbl = sender as Label;
            Point pt = lbl.PointToClient(Control.MousePosition);
            // Bounds are exclusive, so for a 20-pixel label only x and y from 1 to 19 count as
            // inside.
            if (pt.X > 0 && pt.X < lbl.Width && pt.Y > 0 && pt.Y < lbl.Height)
            {
                // A pressed or already hovered close label keeps its colour, so moving with the
                // button down does not undo the pressed colour.
                if (lbl.BackColor != Color.FromArgb(199, 80, 80) &&
                   lbl.BackColor != Color.FromArgb(82, 176, 239))
                    lbl.BackColor = Color.FromArgb(82, 176, 239);
            }
            else if (lbl.BackColor != Color.Transparent)
            {
                lbl.BackColor = Color.Transparent;
            }
            Control pan = lbl.Parent;
            // The shown tab's header keeps its active colour; other headers follow the pointer,
            // since the close label covers part of them.
            if (pan.BackColor != Color.FromArgb(0, 122, 204))
            {
                pt = pan.PointToClient(Control.MousePosition);
                if (pt.X > 0 && pt.X < pan.Width && pt.Y > 0 && pt.Y < pan.Height)
                {
                    if (pan.BackColor != Color.FromArgb(28, 151, 234))
                        pan.BackColor = Color.FromArgb(28, 151, 234);
                    if (pan.ForeColor != Color.White)
                        pan.ForeColor = Color.White;
                }
                else
                {
                    if (pan.BackColor != SystemColors.Control)
                        pan.BackColor = SystemColors.Control;
                    if (pan.ForeColor != SystemColors.ControlText)
                        pan.ForeColor = SystemColors.ControlText;
                }
            }
        }

        private void SetStateInTab(object sender)
        {
            Panel pan = sender as Panel;
            Point pt = pan.PointToClient(Control.MousePosition);
            // Decides by pointer position, not by which event fired, so a MouseLeave raised when
            // the pointer moves onto the header's own label leaves the header highlighted.
            if (pt.X > 0 && pt.X < pan.Width && pt.Y > 0 && pt.Y < pan.Height)
            {
                if (pan.BackColor != Color.FromArgb(28, 151, 234))
                    pan.BackColor = Color.FromArgb(28, 151, 234);
                if (pan.ForeColor != Color.White)
                    pan.ForeColor = Color.White;
            }
            else
            {
                if (pan.BackColor != SystemColors.Control)
                    pan.BackColor = SystemColors.Control;
                if (pan.ForeColor != SystemColors.ControlText)
                    pan.ForeColor = SystemColors.ControlText;
            }
        }

        private void SetStateInTextLabel(object sender)
        {
            Label lbl = sender as Label;
            Control pan = lbl.Parent;
            // Tests the parent header's bounds, so the whole header highlights while the pointer
            // is over its title.
            Point pt = pan.PointToClient(Control.MousePosition);
            if (pt.X > 0 && pt.X < pan.Width && pt.Y > 0 && pt.Y < pan.Height)
            {
                if (pan.BackColor != Color.FromArgb(28, 151, 234))
                    pan.BackColor = Color.FromArgb(28, 151, 234);
                if (pan.ForeColor != Color.White)
                    pan.ForeColor = Color.White;
            }
            else
            {
                if (pan.BackColor != SystemColors.Control)
                    pan.BackColor = SystemColors.Control;
                if (pan.ForeColor != SystemColors.ControlText)
                    pan.ForeColor = SystemColors.ControlText;
            }
        }

        /// <summary>  
        /// 显示指定的tab  
        /// </summary>  
        /// <param name="text"></param>  
        public void ShowTab(string text)
        {
            // Needs at least one open tab, since scanedPath[0] is read first; asking for the shown
            // tab does nothing.
            if (text != scanedPath[0])
            {
                Hidden_Current();
                // If no header has this title, the current tab stays hidden, none is shown and
                // scanedPath keeps its order.
                for (int i = 0; i < flpTop.Controls.Count; i++)
                {
                    if (flpTop.Controls[i].Controls[0].Text == text)
                    {
                        flpTop.Controls[i].BackColor = Color.FromArgb(0, 122, 204);
                        flpTop.Controls[i].ForeColor = Color.White;
                        panCont.Controls[i].Visible = true;
                        Control lblTxt = flpTop.Controls[i].Controls[0];
                        lblTxt.MouseMove -= new MouseEventHandler(lblText_MouseMove);
                        lblTxt.MouseLeave -= new EventHandler(lblText_MouseLeave);
                        lblTxt.Click -= new EventHandler(lblText_Click);
                        flpTop.Controls[i].MouseLeave -= new EventHandler(panTab_MouseLeave);
                        flpTop.Controls[i].MouseMove -= new MouseEventHandler(panTab_MouseMove);
                        flpTop.Controls[i].MouseDown -= new MouseEventHandler(panTab_MouseDown);
                        // Moving the title to the front makes later hides and closes act on this
                        // tab.
                        for (int j = 1; j < scanedPath.Count; j++)
                        {
                            if (scanedPath[j] == text)
                            {
                                scanedPath.RemoveAt(j);
                                scanedPath.Insert(0, text);
                                break;
                            }
                        }
                        break;
                    }
                }
            }
        }
    }
}
