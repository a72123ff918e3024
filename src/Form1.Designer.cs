namespace DeepgramApp
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            btnStart = new System.Windows.Forms.Button();
            checkboxListenOnRightClick = new System.Windows.Forms.CheckBox();
            panel1 = new System.Windows.Forms.Panel();
            label5 = new System.Windows.Forms.Label();
            comboBoxServer = new System.Windows.Forms.ComboBox();
            textBoxPassword = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            textBoxSecretKey = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            comboBoxLanguage = new System.Windows.Forms.ComboBox();
            label1 = new System.Windows.Forms.Label();
            comboBoxAudioSource = new System.Windows.Forms.ComboBox();
            resultTextBox = new System.Windows.Forms.TextBox();
            personalityComboBox = new System.Windows.Forms.ComboBox();
            sendDelayLabel = new System.Windows.Forms.Label();
            sendDelayComboBox = new System.Windows.Forms.ComboBox();
            keywordLabel = new System.Windows.Forms.Label();
            keywordTextBox = new System.Windows.Forms.TextBox();
            personalityLabel = new System.Windows.Forms.Label();
            inputTextBox = new System.Windows.Forms.TextBox();
            sendButton = new System.Windows.Forms.Button();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // btnStart
            // 
            btnStart.Location = new System.Drawing.Point(32, 480);
            btnStart.Name = "btnStart";
            btnStart.Size = new System.Drawing.Size(267, 23);
            btnStart.TabIndex = 18;
            btnStart.Text = "Start";
            btnStart.UseVisualStyleBackColor = true;
            btnStart.Click += btnStart_Click;
            // 
            // checkboxListenOnRightClick
            // 
            checkboxListenOnRightClick.AutoSize = true;
            checkboxListenOnRightClick.Location = new System.Drawing.Point(20, 14);
            checkboxListenOnRightClick.Name = "checkboxListenOnRightClick";
            checkboxListenOnRightClick.Size = new System.Drawing.Size(293, 19);
            checkboxListenOnRightClick.TabIndex = 17;
            checkboxListenOnRightClick.Text = "Only listen while the right mouse button is pressed";
            checkboxListenOnRightClick.UseVisualStyleBackColor = true;
            checkboxListenOnRightClick.Visible = false;
            checkboxListenOnRightClick.CheckedChanged += checkboxListenOnRightClick_CheckedChanged;
            // 
            // panel1
            // 
            panel1.Controls.Add(label5);
            panel1.Controls.Add(comboBoxServer);
            panel1.Controls.Add(textBoxPassword);
            panel1.Controls.Add(label4);
            panel1.Controls.Add(textBoxSecretKey);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(comboBoxLanguage);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(comboBoxAudioSource);
            panel1.Controls.Add(resultTextBox);
            panel1.Controls.Add(checkboxListenOnRightClick);
            panel1.Controls.Add(btnStart);
            panel1.Controls.Add(personalityComboBox);
            panel1.Controls.Add(sendDelayLabel);
            panel1.Controls.Add(sendDelayComboBox);
            panel1.Controls.Add(keywordLabel);
            panel1.Controls.Add(keywordTextBox);
            panel1.Controls.Add(personalityLabel);
            panel1.Controls.Add(inputTextBox);
            panel1.Controls.Add(sendButton);
            panel1.Location = new System.Drawing.Point(12, 12);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(324, 506);
            panel1.TabIndex = 3;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(22, 187);
            label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(79, 15);
            label5.TabIndex = 0;
            label5.Text = "Select Server: ";
            // 
            // comboBoxServer
            // 
            comboBoxServer.FormattingEnabled = true;
            comboBoxServer.Location = new System.Drawing.Point(145, 185);
            comboBoxServer.Name = "comboBoxServer";
            comboBoxServer.Size = new System.Drawing.Size(167, 23);
            comboBoxServer.TabIndex = 12;
            comboBoxServer.SelectedIndexChanged += comboBoxServer_SelectedIndexChanged;
            // 
            // textBoxPassword
            // 
            textBoxPassword.Location = new System.Drawing.Point(145, 115);
            textBoxPassword.Name = "textBoxPassword";
            textBoxPassword.Size = new System.Drawing.Size(167, 23);
            textBoxPassword.TabIndex = 11;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(22, 116);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(60, 15);
            label4.TabIndex = 13;
            label4.Text = "Password:";
            // 
            // textBoxSecretKey
            // 
            textBoxSecretKey.Location = new System.Drawing.Point(145, 79);
            textBoxSecretKey.Name = "textBoxSecretKey";
            textBoxSecretKey.Size = new System.Drawing.Size(167, 23);
            textBoxSecretKey.TabIndex = 9;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(22, 80);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(86, 15);
            label3.TabIndex = 14;
            label3.Text = "Secret Key / ID:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(22, 47);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(99, 15);
            label2.TabIndex = 15;
            label2.Text = "Select Language: ";
            // 
            // comboBoxLanguage
            // 
            comboBoxLanguage.FormattingEnabled = true;
            comboBoxLanguage.Location = new System.Drawing.Point(145, 45);
            comboBoxLanguage.Name = "comboBoxLanguage";
            comboBoxLanguage.Size = new System.Drawing.Size(167, 23);
            comboBoxLanguage.TabIndex = 6;
            comboBoxLanguage.SelectedIndexChanged += comboBoxLanguage_SelectedIndexChanged;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(20, 14);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(109, 15);
            label1.TabIndex = 16;
            label1.Text = "Select Microphone:";
            // 
            // comboBoxAudioSource
            // 
            comboBoxAudioSource.FormattingEnabled = true;
            comboBoxAudioSource.Location = new System.Drawing.Point(144, 11);
            comboBoxAudioSource.Name = "comboBoxAudioSource";
            comboBoxAudioSource.Size = new System.Drawing.Size(168, 23);
            comboBoxAudioSource.TabIndex = 4;
            comboBoxAudioSource.SelectedIndexChanged += comboBoxAudioSource_SelectedIndexChanged;
            // 
            // resultTextBox
            // 
            resultTextBox.Location = new System.Drawing.Point(20, 313);
            resultTextBox.Multiline = true;
            resultTextBox.Name = "resultTextBox";
            resultTextBox.Size = new System.Drawing.Size(293, 101);
            resultTextBox.TabIndex = 3;
            // 
            // personalityComboBox
            // 
            personalityComboBox.FormattingEnabled = true;
            personalityComboBox.Location = new System.Drawing.Point(145, 151);
            personalityComboBox.Margin = new System.Windows.Forms.Padding(2);
            personalityComboBox.Name = "personalityComboBox";
            personalityComboBox.Size = new System.Drawing.Size(167, 23);
            personalityComboBox.TabIndex = 4;
            personalityComboBox.SelectedIndexChanged += PersonalityComboBox_SelectedIndexChanged;
            // 
            // sendDelayLabel
            // 
            sendDelayLabel.AutoSize = true;
            sendDelayLabel.Location = new System.Drawing.Point(22, 223);
            sendDelayLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            sendDelayLabel.Name = "sendDelayLabel";
            sendDelayLabel.Size = new System.Drawing.Size(68, 15);
            sendDelayLabel.TabIndex = 19;
            sendDelayLabel.Text = "Send Delay:";
            // 
            // sendDelayComboBox
            // 
            sendDelayComboBox.FormattingEnabled = true;
            sendDelayComboBox.Items.AddRange(new object[] { "Send Immediately", "0.5s Delay", "1s Delay", "1.5s Delay", "After Keyword Only", "After Keyword or 0.5s" });
            sendDelayComboBox.Location = new System.Drawing.Point(145, 221);
            sendDelayComboBox.Name = "sendDelayComboBox";
            sendDelayComboBox.Size = new System.Drawing.Size(167, 23);
            sendDelayComboBox.TabIndex = 15;
            sendDelayComboBox.SelectedIndexChanged += SendDelayComboBox_SelectedIndexChanged;
            // 
            // keywordLabel
            // 
            keywordLabel.AutoSize = true;
            keywordLabel.Location = new System.Drawing.Point(22, 253);
            keywordLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            keywordLabel.Name = "keywordLabel";
            keywordLabel.Size = new System.Drawing.Size(82, 30);
            keywordLabel.TabIndex = 20;
            keywordLabel.Text = "End of Speech\nKeyword:";
            // 
            // keywordTextBox
            // 
            keywordTextBox.Location = new System.Drawing.Point(145, 257);
            keywordTextBox.Margin = new System.Windows.Forms.Padding(2);
            keywordTextBox.MaxLength = 50;
            keywordTextBox.Name = "keywordTextBox";
            keywordTextBox.Size = new System.Drawing.Size(167, 23);
            keywordTextBox.TabIndex = 17;
            keywordTextBox.Text = "Jenny";
            keywordTextBox.KeyPress += KeywordTextBox_KeyPress;
            // 
            // personalityLabel
            // 
            personalityLabel.AutoSize = true;
            personalityLabel.Location = new System.Drawing.Point(22, 154);
            personalityLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            personalityLabel.Name = "personalityLabel";
            personalityLabel.Size = new System.Drawing.Size(107, 15);
            personalityLabel.TabIndex = 23;
            personalityLabel.Text = "Personality Folder: ";
            // 
            // inputTextBox
            // 
            inputTextBox.Location = new System.Drawing.Point(20, 286);
            inputTextBox.Margin = new System.Windows.Forms.Padding(2);
            inputTextBox.Name = "inputTextBox";
            inputTextBox.Size = new System.Drawing.Size(218, 23);
            inputTextBox.TabIndex = 21;
            // 
            // sendButton
            // 
            sendButton.Location = new System.Drawing.Point(243, 283);
            sendButton.Margin = new System.Windows.Forms.Padding(2);
            sendButton.Name = "sendButton";
            sendButton.Size = new System.Drawing.Size(70, 27);
            sendButton.TabIndex = 22;
            sendButton.Text = "Send";
            sendButton.Click += SendButton_Click;
            // 
            // Form1
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(348, 530);
            Controls.Add(panel1);
            Name = "Form1";
            Text = "Deepgram";
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        private System.Windows.Forms.TextBox keywordTextBox;
        private System.Windows.Forms.Label keywordLabel;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.CheckBox checkboxListenOnRightClick;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox resultTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label sendDelayLabel;
        private System.Windows.Forms.ComboBox sendDelayComboBox;
        private System.Windows.Forms.ComboBox comboBoxAudioSource;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBoxLanguage;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxSecretKey;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox comboBoxServer;
        private System.Windows.Forms.TextBox inputTextBox;
        private System.Windows.Forms.Button sendButton;
        private System.Windows.Forms.Label personalityLabel;
    }
}
