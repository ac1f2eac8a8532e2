namespace CommonCtrl
{
    partial class BillingInformationCtrl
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
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.ffFirstName = new CommonCtrl.FormFieldCtrl();
            this.ffMiddleInitial = new CommonCtrl.FormFieldCtrl();
            this.ffLastName = new CommonCtrl.FormFieldCtrl();
            this.ffName = new CommonCtrl.FormFieldCtrl();
            this.ffAddress = new CommonCtrl.FormFieldCtrl();
            this.ffCity = new CommonCtrl.FormFieldCtrl();
            this.ddfState = new CommonCtrl.DropDownFieldCtrl();
            this.ffZip = new CommonCtrl.FormFieldCtrl();
            this.ddfCountry = new CommonCtrl.DropDownFieldCtrl();
            this.ffTelephone = new CommonCtrl.FormFieldCtrl();
            this.ffEmail = new CommonCtrl.FormFieldCtrl();
            this.ffFax = new CommonCtrl.FormFieldCtrl();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.ffFirstName);
            this.flowLayoutPanel1.Controls.Add(this.ffMiddleInitial);
            this.flowLayoutPanel1.Controls.Add(this.ffLastName);
            this.flowLayoutPanel1.Controls.Add(this.ffName);
            this.flowLayoutPanel1.Controls.Add(this.ffAddress);
            this.flowLayoutPanel1.Controls.Add(this.ffCity);
            this.flowLayoutPanel1.Controls.Add(this.ddfState);
            this.flowLayoutPanel1.Controls.Add(this.ffZip);
            this.flowLayoutPanel1.Controls.Add(this.ddfCountry);
            this.flowLayoutPanel1.Controls.Add(this.ffTelephone);
            this.flowLayoutPanel1.Controls.Add(this.ffEmail);
            this.flowLayoutPanel1.Controls.Add(this.ffFax);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(480, 231);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // ffFirstName
            // 
            this.ffFirstName.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ffFirstName.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ffFirstName.Label = "First";
            this.ffFirstName.Location = new System.Drawing.Point(3, 3);
            this.ffFirstName.MaxLength = 50;
            this.ffFirstName.Name = "ffFirstName";
            this.ffFirstName.RegularExpression = "[\\p{L}\\s\\-]{1,50}";
            this.ffFirstName.Required = true;
            this.ffFirstName.Size = new System.Drawing.Size(155, 27);
            this.ffFirstName.SplitDistance = 50F;
            this.ffFirstName.SplitSizeType = System.Windows.Forms.SizeType.Percent;
            this.ffFirstName.TabIndex = 0;
            this.ffFirstName.ValidationErrorMessage = null;
            this.ffFirstName.Value = null;
            // 
            // ffMiddleInitial
            // 
            this.ffMiddleInitial.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ffMiddleInitial.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ffMiddleInitial.Label = "Middle";
            this.ffMiddleInitial.Location = new System.Drawing.Point(164, 3);
            this.ffMiddleInitial.MaxLength = 1;
            this.ffMiddleInitial.Name = "ffMiddleInitial";
            this.ffMiddleInitial.RegularExpression = "[\\p{L}\\s\\-]{0,1}";
            this.ffMiddleInitial.Required = false;
            this.ffMiddleInitial.Size = new System.Drawing.Size(132, 27);
            this.ffMiddleInitial.SplitDistance = 50F;
            this.ffMiddleInitial.SplitSizeType = System.Windows.Forms.SizeType.Absolute;
            this.ffMiddleInitial.TabIndex = 1;
            this.ffMiddleInitial.ValidationErrorMessage = null;
            this.ffMiddleInitial.Value = null;
            // 
            // ffLastName
            // 
            this.ffLastName.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ffLastName.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ffLastName.Label = "Last";
            this.ffLastName.Location = new System.Drawing.Point(302, 3);
            this.ffLastName.MaxLength = 50;
            this.ffLastName.Name = "ffLastName";
            this.ffLastName.RegularExpression = "[\\p{L}\\s\\-]{1,50}";
            this.ffLastName.Required = true;
            this.ffLastName.Size = new System.Drawing.Size(174, 27);
            this.ffLastName.SplitDistance = 40F;
            this.ffLastName.SplitSizeType = System.Windows.Forms.SizeType.Absolute;
            this.ffLastName.TabIndex = 2;
            this.ffLastName.ValidationErrorMessage = null;
            this.ffLastName.Value = null;
            // 
            // ffName
            // 
            this.ffName.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ffName.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ffName.Label = "Name";
            this.ffName.Location = new System.Drawing.Point(3, 36);
            this.ffName.MaxLength = 50;
            this.ffName.Name = "ffName";
            this.ffName.RegularExpression = "[\\p{L}\\s\\-\\.]{1,50}";
            this.ffName.Required = true;
            this.ffName.Size = new System.Drawing.Size(473, 27);
            this.ffName.SplitDistance = 65F;
            this.ffName.SplitSizeType = System.Windows.Forms.SizeType.Absolute;
            this.ffName.TabIndex = 3;
            this.ffName.ValidationErrorMessage = null;
            this.ffName.Value = null;
            // 
            // ffAddress
            // 
            this.ffAddress.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ffAddress.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ffAddress.Label = "Address";
            this.ffAddress.Location = new System.Drawing.Point(3, 69);
            this.ffAddress.MaxLength = 50;
            this.ffAddress.Name = "ffAddress";
            this.ffAddress.RegularExpression = "[\\p{L}\\s\\-\\.\\#0-9\\,]{1,50}";
            this.ffAddress.Required = true;
            this.ffAddress.Size = new System.Drawing.Size(473, 27);
            this.ffAddress.SplitDistance = 65F;
            this.ffAddress.SplitSizeType = System.Windows.Forms.SizeType.Absolute;
            this.ffAddress.TabIndex = 4;
            this.ffAddress.ValidationErrorMessage = null;
            this.ffAddress.Value = null;
            // 
            // ffCity
            // 
            this.ffCity.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ffCity.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ffCity.Label = "City";
            this.ffCity.Location = new System.Drawing.Point(3, 102);
            this.ffCity.MaxLength = 50;
            this.ffCity.Name = "ffCity";
            this.ffCity.RegularExpression = "[\\p{L}\\s\\-\\.\\,]{1,50}";
            this.ffCity.Required = true;
            this.ffCity.Size = new System.Drawing.Size(473, 27);
            this.ffCity.SplitDistance = 65F;
            this.ffCity.SplitSizeType = System.Windows.Forms.SizeType.Absolute;
            this.ffCity.TabIndex = 5;
            this.ffCity.ValidationErrorMessage = null;
            this.ffCity.Value = null;
            // 
            // ddfState
            // 
            this.ddfState.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ddfState.Items = null;
            this.ddfState.Label = "State";
            this.ddfState.Location = new System.Drawing.Point(3, 135);
            this.ddfState.Name = "ddfState";
            this.ddfState.Size = new System.Drawing.Size(259, 27);
            this.ddfState.SplitDistance = 65F;
            this.ddfState.SplitSizeType = System.Windows.Forms.SizeType.Absolute;
            this.ddfState.TabIndex = 6;
            this.ddfState.ValidationErrorMessage = null;
            this.ddfState.Value = null;
            // 
            // ffZip
            // 
            this.ffZip.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ffZip.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ffZip.Label = "Zip";
            this.ffZip.Location = new System.Drawing.Point(268, 135);
            this.ffZip.MaxLength = 10;
            this.ffZip.Name = "ffZip";
            this.ffZip.RegularExpression = "[\\p{L}0-9\\-\\s]{5,10}";
            this.ffZip.Required = true;
            this.ffZip.Size = new System.Drawing.Size(208, 27);
            this.ffZip.SplitDistance = 80F;
            this.ffZip.SplitSizeType = System.Windows.Forms.SizeType.Absolute;
            this.ffZip.TabIndex = 7;
            this.ffZip.ValidationErrorMessage = "Invalid zip code.";
            this.ffZip.Value = null;
            // 
            // ddfCountry
            // 
            this.ddfCountry.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ddfCountry.Items = null;
            this.ddfCountry.Label = "Country";
            this.ddfCountry.Location = new System.Drawing.Point(3, 168);
            this.ddfCountry.Name = "ddfCountry";
            this.ddfCountry.Size = new System.Drawing.Size(259, 27);
            this.ddfCountry.SplitDistance = 65F;
            this.ddfCountry.SplitSizeType = System.Windows.Forms.SizeType.Absolute;
            this.ddfCountry.TabIndex = 8;
            this.ddfCountry.ValidationErrorMessage = null;
            this.ddfCountry.Value = null;
            // 
            // ffTelephone
            // 
            this.ffTelephone.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ffTelephone.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ffTelephone.Label = "Telephone";
            this.ffTelephone.Location = new System.Drawing.Point(268, 168);
            this.ffTelephone.MaxLength = 50;
            this.ffTelephone.Name = "ffTelephone";
            this.ffTelephone.RegularExpression = "[0-9\\-\\.xX\\(\\)]{0,50}";
            this.ffTelephone.Required = false;
            this.ffTelephone.Size = new System.Drawing.Size(208, 27);
            this.ffTelephone.SplitDistance = 80F;
            this.ffTelephone.SplitSizeType = System.Windows.Forms.SizeType.Absolute;
            this.ffTelephone.TabIndex = 9;
            this.ffTelephone.ValidationErrorMessage = null;
            this.ffTelephone.Value = null;
            // 
            // ffEmail
            // 
            this.ffEmail.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ffEmail.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ffEmail.Label = "Email";
            this.ffEmail.Location = new System.Drawing.Point(3, 201);
            this.ffEmail.MaxLength = 100;
            this.ffEmail.Name = "ffEmail";
            this.ffEmail.RegularExpression = "[\\p{L}\\@\\._0-9]{0,100}";
            this.ffEmail.Required = false;
            this.ffEmail.Size = new System.Drawing.Size(259, 27);
            this.ffEmail.SplitDistance = 65F;
            this.ffEmail.SplitSizeType = System.Windows.Forms.SizeType.Absolute;
            this.ffEmail.TabIndex = 10;
            this.ffEmail.ValidationErrorMessage = null;
            this.ffEmail.Value = null;
            // 
            // ffFax
            // 
            this.ffFax.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ffFax.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ffFax.Label = "Fax";
            this.ffFax.Location = new System.Drawing.Point(268, 201);
            this.ffFax.MaxLength = 50;
            this.ffFax.Name = "ffFax";
            this.ffFax.RegularExpression = "[0-9\\-\\.xX\\(\\)]{0,50}";
            this.ffFax.Required = false;
            this.ffFax.Size = new System.Drawing.Size(208, 27);
            this.ffFax.SplitDistance = 80F;
            this.ffFax.SplitSizeType = System.Windows.Forms.SizeType.Absolute;
            this.ffFax.TabIndex = 11;
            this.ffFax.ValidationErrorMessage = null;
            this.ffFax.Value = null;
            // 
            // BillingInformationCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "BillingInformationCtrl";
            this.Size = new System.Drawing.Size(480, 231);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private FormFieldCtrl ffName;
        private FormFieldCtrl ffAddress;
        private FormFieldCtrl ffCity;
        private DropDownFieldCtrl ddfState;
        private FormFieldCtrl ffZip;
        private DropDownFieldCtrl ddfCountry;
        private FormFieldCtrl ffTelephone;
        private FormFieldCtrl ffEmail;
        private FormFieldCtrl ffFax;
        private FormFieldCtrl ffFirstName;
        private FormFieldCtrl ffMiddleInitial;
        private FormFieldCtrl ffLastName;
    }
}
