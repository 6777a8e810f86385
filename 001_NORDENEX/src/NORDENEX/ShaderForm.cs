/*
 * Lets the user edit HLSL effect code, compile it on the rendering device under one fixed effect
 * name, and switch the rendering system into its modifier-shader state. Compile creates the
 * effect, binds its technique and texture, then changes the state. Exit sets the state back to
 * normal before freeing the effect and closing the dialog. Both buttons rely on the name in
 * m_efctName, so the effect compiled by one is the one freed by the other.
 */
using DorvoTor;
using System;
using System.Windows.Forms;

namespace NORDENEX
{
    /// <summary>Form for writing the HLSL code for the modifier shader. This code
    /// can then be used to analyze the data.</summary>
    internal class ShaderForm : Form
    {
        /// <summary>
        /// Static, so every instance of this form works on the same named effect on the device.
        /// </summary>
        private static string m_efctName = "ModHLSL";
        private BaseDevice dev;
        private Button btnCompile;
        private Button btnExit;
        private System.ComponentModel.IContainer components;
        private GroupBox CodeGBox;
        private RichTextBox CodeTextBox;
        private MainForm mf;
        private RenderingSystem rs;

        /// <summary>Basic constructor.</summary>
        /// <param name="renderingSystem">Current rendering system of the program.</param>
        /// <param name="mainForm">Main userinterface of the program.</param>
        public ShaderForm(RenderingSystem renderingSystem, MainForm mainForm)
        {
            InitializeComponent();
            rs = renderingSystem;
            dev = renderingSystem.Device;
            mf = mainForm;
        }

        /// <summary>When pressed the code in the text box will try to get compiled.</summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        private void btnCompile_Click(object sender, EventArgs e)
        {
            string errors;
            // The errors text is only read when the result is not Ok.
            ReturnCode result = dev.CreateEffect(m_efctName, CodeTextBox.Text, out errors);

            // If compilation error occured we'll display the errors
            if (result != ReturnCode.Ok)
            {
                MessageBox.Show(this, "The shader could not be compiled. " +
                    "There could be an error in the code or the rendering device " +
                    "may not support the shader. Compilation errors:\n\n" +
                    errors, NORDENEXApplication.Name, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);

                // On failure, no technique or texture is bound and the rendering state is left
                // unchanged.
                return;
            }

            // The technique name and texture parameter name used here must be declared in the
            // shader text from the box.
            EffectController ec = dev.GetEffectController(m_efctName);
            ec.SetTechnique("MainTechnique");
            ec.SetTexture("g_MeshTexture", RenderingSystem.PrimaryTextureName);

            // Code compiled and used, so we change state.
            rs.State = RenderingSystem.eState.ModifierHLSL;
        }

        /// <summary>When pressed the modifier shader is released, normal rendering is
        /// restored and the shader form exits.</summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void btnExit_Click(object sender, EventArgs e)
        {
            // The state goes back to Normal before the effect is freed, so rendering stops using
            // the modifier state before its effect is released.
            rs.State = RenderingSystem.eState.Normal;

            dev.FreeEffect(m_efctName);

            // Setting DialogResult closes the form when it is shown as a modal dialog.
            DialogResult = DialogResult.OK;
        }

        /// <summary>Dispose method, dispose all components under this control and the control
        /// itself.</summary>
        /// <param name="disposing">Dispose or not</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>Initialize the components and position them to the right place.</summary>
        private void InitializeComponent()
        {
            this.btnCompile = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.CodeGBox = new System.Windows.Forms.GroupBox();
            this.CodeTextBox = new System.Windows.Forms.RichTextBox();
            this.CodeGBox.SuspendLayout();
            this.SuspendLayout();
            //
            // btnCompile
            //
            this.btnCompile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCompile.Location = new System.Drawing.Point(12, 334);
            this.btnCompile.Name = "btnCompile";
            this.btnCompile.Size = new System.Drawing.Size(135, 23);
            this.btnCompile.TabIndex = 6;
            this.btnCompile.Text = "Compile and activate";
            this.btnCompile.UseVisualStyleBackColor = true;
            this.btnCompile.Click += new System.EventHandler(this.btnCompile_Click);
            //
            // btnExit
            //
            this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExit.Location = new System.Drawing.Point(673, 334);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 23);
            this.btnExit.TabIndex = 5;
            this.btnExit.Text = "Exit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            //
            // CodeGBox
            //
            this.CodeGBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.CodeGBox.Controls.Add(this.CodeTextBox);
            this.CodeGBox.Location = new System.Drawing.Point(12, 12);
            this.CodeGBox.Name = "CodeGBox";
            this.CodeGBox.Size = new System.Drawing.Size(736, 316);
            this.CodeGBox.TabIndex = 4;
            this.CodeGBox.TabStop = false;
            this.CodeGBox.Text = "Shader Effect Code";
            //
            // CodeTextBox
            //
            this.CodeTextBox.AcceptsTab = true;
            this.CodeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.CodeTextBox.Font = new System.Drawing.Font("Courier New", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CodeTextBox.Location = new System.Drawing.Point(6, 19);
            this.CodeTextBox.Name = "CodeTextBox";
            this.CodeTextBox.Size = new System.Drawing.Size(724, 291);
            this.CodeTextBox.TabIndex = 2;
            this.CodeTextBox.Text = @"//
// Color correction
//
// This shaders purpose is to highlight specific hue region requested by the user.
// All other regions will be whitewashed away, so this can help to analyze the data.
//

// start value
float2 FirstRay = float2(0.96f, 0.1f);
// end value
float2 SecondRay = float2(0.09, 0.85);
// hue threshold
float minimumHue = 60f;

//
// x85 shader profile is not supported in XNA, so float2 structure support is faked.
// So, on support for vectors and matrices are supported.
//
#define float2 float2f


#define PI 3.141592f

extern texture g_MeshTexture; // Our color texture
sampler ColorSampler =
sampler_state
{
	Texture = <g_MeshTexture>;
    MinFilter = Point;
	MagFilter = Point;
	MipFilter = Point;
};


// Data that is passed from the vertex shader
// Note:
struct VertexToPixel
{
	float2 TexCoord    : TEXCOORD0;
	float4 Position    : POSITION;
};

// Uniform
struct PixelToFrame
{
	float4 Color : COLOR0;
};


// Calculates the CCW angle of the given vector measured from the x-axis
float CalculateRayAngle(float2 p)
{
    // arctan(x/y) gives us the angle on the first quadrant
	if (p.y == 0.0) return 0.5 * PI;
	
	float angle = atan( p.x / p.y );
	
	// Because we can only get the angle on the first quadrant
	// we must squize this value to the correct interval using symmetry
	if (p.y < 0)
	{
		angle = PI + angle;
	} 
	else if (p.x < 0) 
	{
		angle = 2.0 * PI + angle;
	}
		
	return angle;
}

// Converts RGB color to HSB
float3 rgb2hsv(float3 c)
{
    float4 K = float4(0.0f, -1.0f / 3.0f, 2.0f / 3.0f, -1.0f);
    float4 p = lerp(float4(c.bg, K.wz), float4(c.gb, K.xy), step(c.b, c.g));
    float4 q = lerp(float4(p.xyw, c.r), float4(c.r, p.yzx), step(p.x, c.r));

    float d = q.x - min(q.w, q.y);
    float e = 1.0e-10;
    return float3(abs(q.z + (q.w - q.y) / (6.0f * d + e)), d / (q.x + e), q.x);
}

PixelToFrame PixelShaderFunction(VertexToPixel PSIn)
{
	PixelToFrame Out;
	
	// Get the current pixel color
	float3 rgb = tex2D( ColorSampler, PSIn.TexCoord);
	// Convert it to HSB spectrum
	float H =  rgb2hsv(rgb).x;
	// Convert the value to degree
	H = H * 360;
	
	// Convert the start and end point respective to mid point of image
	// then calculate these vectors angle measure from the positive x-axis
	float x1 = FirstRay.x * 2.0 - 1.0;
	float y1 = FirstRay.y * 2.0 - 1.0;
	float startAngle = CalculateRayAngle(float2f(x1, y1));

	float x2 = SecondRay.x * 2.0 - 1.0;
    float y2 = SecondRay.y * 2.0 - 1.0;
    float endAngle = CalculateRayAngle(float2f(x2, y2));
	
	// Convert the angles to degrees
	startAngle = startAngle / (PI * 2) * 360;
	endAngle = endAngle / (PI * 2) * 360;

	// If starting angle is less than the endig angle we'll highlight pixels
	// with respective hue, having hue between lower and higher angle
	int glow = 0;
    if (startAngle < endAngle)
	{
		//if ((H + minHue) > endAngle)  glow = 1;
		
		if (H > startAngle && H < endAngle)// || (H + minHue) > startAngle)
		glow = 1;
	} else if (startAngle > endAngle)
	{
		//if ((H + minHue) < startAngle)  glow = 1;
		
		if (H < endAngle || H > startAngle)// || (H + minHue) < endAngle)
		glow = 1;
	}

	// Perform a surprisingly simple gray scale operation
	float grey = dot(rgb, float3(0.299, 0.587, 0.114));
	
	// The ones with hue between the lower and upper angle are highlighted
	if (glow > 0)
		Out.Color = float4(2 * rgb.r, 2 * rgb.g, 2 * rgb.b, 1.0);
	else
		// Other colors are fade to gray scale based on highliting amount
		Out.Color = float4(lerp(float3(grey, grey, grey), rgb, 1.0f - minimumHue/30.0f), 1);
		
	return Out;  
}

technique MainTechnique
{ 
	pass Pass0
	{
		/* No FVF - We specify decleration manually */
		VertexShader = null;
		PixelShader = compile ps_2_0 PixelShaderFunction();
	}
}";
            //
            // ShaderForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(760, 369);
            this.Controls.Add(this.btnCompile);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.CodeGBox);
            this.MinimizeBox = false;
            this.Name = "ShaderForm";
            this.Text = "ShaderForm";
            this.CodeGBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
