/*
 * Builds a settings form at load time from a collection of parameter descriptions, with one row
 * per visible parameter, and writes the edited values back into a new collection when Save or
 * Cancel is pressed. Callers set AvailableParameters first; that also works out
 * HasVisibleParameters and may preset ApplyChanges. The Load handler then lays out the controls in
 * pnlOptions. GetControlData finds each value again only by its position in pnlOptions.Controls,
 * so the order in which SetControlData adds a label and its controls is a contract between the two
 * methods. File and folder rows store their label and text box in the browse button's Tag, so the
 * shared click handlers know which field to fill.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Collections;

namespace DORRELIO.Enterprise.Core.Configuration.Presentation.WindowsForms
{
	/// <summary>
	/// Dialog ui used to configure a <see cref="DataProvider"/>.
	/// </summary>
	public class ConfigurationDialog : Form, IConfigurationComponent
	{
		#region [ Constructors ]
		
		/// <summary>
		/// Constructor for the ConfigurationDialog class.
		/// </summary>
		public ConfigurationDialog()
		{
			//This call is required by the Windows Form Designer.
			InitializeComponent();

			//Initalize commit flag.
			m_applyChanges=false;
		}

		#endregion

		#region [ Methods ]

		/// <summary>
		/// Use this method to setup the user interface.
		/// </summary>
		private void SetControlData()
		{
			// Despite its name, this value is used as the x coordinate of each new control: 15 for
			// the label column, then 175 for the input column after the 160-pixel label width is
			// added.
			int lastVerticalPosition=15;
			// Despite its name, this value is used as the y coordinate; each case moves it down by
			// its control's height plus a gap, so it ends up as the bottom of the last row.
			int lastHorizontalPosition=5;
			
			//Make sure we have some parameters to display.
			if(m_parameters!=null)
			{
				//Loop through the configuration parameters.
				foreach(DataProviderParameterType item in m_parameters)
				{
					//Copy the parameter values to something we can edit immediately.
					string[] copiedParameters=new string[item.ParameterValues.Length];
					item.ParameterValues.CopyTo(copiedParameters,0);

					//Setup label in standard fashion.
					Label parameterLabel=new Label();

					// A Hidden parameter still gets a Label object, with no text or position,
					// because it is added to the panel below like every other label.
					if(item.DataType!=DataProviderParameterDataType.Hidden)
					{
						//Setup label with a standard text display.
						parameterLabel.Text=item.PublicName;
						parameterLabel.Location=new Point(lastVerticalPosition,lastHorizontalPosition);
						parameterLabel.Width=160;
						parameterLabel.TextAlign=ContentAlignment.MiddleLeft;
					}
					//Move labels past standard width.
					lastVerticalPosition+=160;

					//Used to hold the controls we will use to enter the data.
					ArrayList buildControls=new ArrayList();

					//Create a control we can use to enter the data.
					switch(item.DataType)
					{
						// Any stored value whose upper-case form is "TRUE" checks the box, so
						// "true" and "True" both count; every other value, including an empty
						// string, leaves it unchecked.
						case DataProviderParameterDataType.Boolean:
							//Create check box to display boolean options.
							Control checkBox=new CheckBox();
							checkBox.Location=new Point(lastVerticalPosition,lastHorizontalPosition);
							
							//Set initial display based on value.
							if(item.ParameterValues[0].ToUpper()=="TRUE")
							{
								((CheckBox)checkBox).Checked=true;
							}
							else
							{
								((CheckBox)checkBox).Checked=false;
							}

							//Add check to control set.
							buildControls.Add(checkBox);

							//Increment vertical start to new location.
							lastHorizontalPosition+=checkBox.Height+4;
							break;
						// If the stored text cannot be parsed, the picker shows the current time,
						// and saving will then store that time instead of the old text.
						case DataProviderParameterDataType.DateTime:
							//Create date time picker to display date selections
							Control dateTimePicker=new DateTimePicker();
							dateTimePicker.Location=new Point(lastVerticalPosition,lastHorizontalPosition);
							dateTimePicker.Width=200;
							
							//Set date/time stored to the parameter, assuming it is parsable.
							try
							{
								((DateTimePicker)dateTimePicker).Value=DateTime.Parse(item.ParameterValues[0]);
							}
							catch
							{
								//This isn't a valid time, we will default to the current time.
								((DateTimePicker)dateTimePicker).Value=DateTime.Now;
							}

							//Add date/time to control set.
							buildControls.Add(dateTimePicker);

							//Increment vertical start to new location.
							lastHorizontalPosition+=dateTimePicker.Height+4;
							break;
						// File rows add two controls, a text box and a "..." button, which is why
						// GetControlData skips one extra index for this type.
						case DataProviderParameterDataType.FilePath:
							//Create file picker interface.
							Control fileTextBox=new TextBox();
							fileTextBox.Text=item.ParameterValues[0];
							fileTextBox.Location=new Point(lastVerticalPosition,lastHorizontalPosition);
							fileTextBox.Width=170;
							
							//Add file text box to control set.
							buildControls.Add(fileTextBox);

							//Create calling arguments.
							ArrayList fileArguments=new ArrayList();
							// The Tag list order of label, text box, then file filter is what
							// FileBrowseButton_Click reads by index 0, 1 and 2.
							fileArguments.Add(parameterLabel);
							fileArguments.Add(fileTextBox);
							fileArguments.Add(item.ValidFileTypes);

							//Setup browse button
							Control fileButton=new Button();
							fileButton.Text="...";
							// The button sits 175 pixels right of the text box's left edge, just
							// past its 170-pixel width, so with x at 175 it lands at 350.
							fileButton.Location=new Point(lastVerticalPosition+175,lastHorizontalPosition);
							fileButton.Width=25;
							fileButton.Tag=fileArguments;
							((Button)fileButton).Click+=new EventHandler(this.FileBrowseButton_Click);
							
							//Add file button to control set.
							buildControls.Add(fileButton);

							//Increment vertical start to new location.
							lastHorizontalPosition+=fileButton.Height+4;
							break;
						// Folder rows follow the same layout as file rows, but their Tag holds
						// only the label and text box because the folder dialog takes no filter.
						case DataProviderParameterDataType.FolderPath:							
							//Create path picker interface.
							Control pathTextBox=new TextBox();
							pathTextBox.Text=item.ParameterValues[0];
							pathTextBox.Location=new Point(lastVerticalPosition,lastHorizontalPosition);
							pathTextBox.Width=170;
							
							//Add path text box to control set.
							buildControls.Add(pathTextBox);
							
							//Create calling arguments.
							ArrayList pathArguments=new ArrayList();
							pathArguments.Add(parameterLabel);
							pathArguments.Add(pathTextBox);
							
							//Setup browse button
							Control pathButton=new Button();
							pathButton.Text="...";
							pathButton.Location=new Point(lastVerticalPosition+175,lastHorizontalPosition);
							pathButton.Width=25;
							pathButton.Tag=pathArguments;
							((Button)pathButton).Click+=new EventHandler(this.PathBrowseButton_Click);
							
							//Add path button to control set.
							buildControls.Add(pathButton);

							//Increment vertical start to new location.
							lastHorizontalPosition+=pathButton.Height+4;
							break;
						// One check box is added per entry in ParameterOptions, in option order,
						// and GetControlData reads them back in that same order.
						case DataProviderParameterDataType.MultiSelect:
							//Create multiple check boxes for each option.
							foreach(string option in item.ParameterOptions)
							{
								Control stringListBox=new CheckBox();
								stringListBox.Text=option;
								stringListBox.Location=new Point(lastVerticalPosition,lastHorizontalPosition);
							
								//Mark the existing options as checked.
								((CheckBox)stringListBox).Checked=false;
								// An option is checked when it exactly matches any stored value
								// (case-sensitive), so stored values that are not in
								// ParameterOptions are dropped on the next save.
								for(int index2=0;index2<item.ParameterValues.Length;index2++)
								{
									//Check if this is a selected option.
									if(item.ParameterValues[index2]==option)
									{
										((CheckBox)stringListBox).Checked=true;
										break;
									}
								}

								//Add existing check box to control set.
								buildControls.Add(stringListBox);

								//Increment vertical start to new location.
								lastHorizontalPosition+=stringListBox.Height+2;
							}
							
							//Increment vertical start to new location.
							lastHorizontalPosition+=2;
							break;
						// Shown masked with '*', but read back as plain text like the Text case.
						case DataProviderParameterDataType.Password:
							//Create text box to display password protected string data.
							Control stringProtectedTextBox=new TextBox();
							stringProtectedTextBox.Text=item.ParameterValues[0];
							stringProtectedTextBox.Location=new Point(lastVerticalPosition,lastHorizontalPosition);
							stringProtectedTextBox.Width=200;
							((TextBox)stringProtectedTextBox).PasswordChar='*';
							
							//Add text box to control set.
							buildControls.Add(stringProtectedTextBox);

							//Increment vertical start to new location.
							lastHorizontalPosition+=stringProtectedTextBox.Height+4;
							break;
						case DataProviderParameterDataType.SingleSelect:
							// Tracks the index each option gets in the combo box, so the matching
							// stored value can be selected by position.
							int listPosition=0;

							//Setup combo box interface for string list items.
							Control stringSelectionBox=new ComboBox();
							stringSelectionBox.Location=new Point(lastVerticalPosition,lastHorizontalPosition);
							stringSelectionBox.Width=200;
							((ComboBox)stringSelectionBox).DropDownStyle=ComboBoxStyle.DropDownList;
							// If the stored value matches more than one option, the last match
							// stays selected, because each match overwrites SelectedIndex.
							foreach(string option in item.ParameterOptions)
							{
								((ComboBox)stringSelectionBox).Items.Add(option);
								
								//Auto select default value.
								if(item.ParameterValues[0]==option)
								{
									((ComboBox)stringSelectionBox).SelectedIndex=listPosition;
								}
								
								listPosition++;
							}

							//Add combo box to control set.
							buildControls.Add(stringSelectionBox);

							//Increment vertical start to new location.
							lastHorizontalPosition+=stringSelectionBox.Height+4;
							break;
						case DataProviderParameterDataType.Text:
							//Create text box to display text data.
							Control textTextBox=new TextBox();
							textTextBox.Text=item.ParameterValues[0];
							textTextBox.Location=new Point(lastVerticalPosition,lastHorizontalPosition);
							textTextBox.Width=200;
							
							//Add text box to control set.
							buildControls.Add(textTextBox);

							//Increment vertical start to new location.
							lastHorizontalPosition+=textTextBox.Height+4;
							break;
						case DataProviderParameterDataType.Hidden:
							//Don't create anything for display since it is a hidden value.
							break;
					}

					//Add the label before controls. It is safe to do it here because Hidden controls aren't displayable.
					pnlOptions.Controls.Add(parameterLabel);

					//Add controls created in above function to the options panel.
					foreach(System.Windows.Forms.Control control in buildControls)
					{
						// Together with the label added above, this gives every parameter one
						// label followed by its controls in creation order. For example, rows
						// Text, File, Boolean give indexes 0 label, 1 text box, 2 label, 3 file
						// box, 4 button, 5 label, 6 check box.
						pnlOptions.Controls.Add(control);
					}

					//Reset counter for the next line.
					lastVerticalPosition=15;
				}

				//Adjust form size to show all items.
				this.Height=lastHorizontalPosition+60;
			}
			else
			{
				//This application requires data to manipulate.
				throw new Exception("No parameters were passed to the configuration dialog.");
			}
		}
		
		/// <summary>
		/// Use this method to retrieve data from the user interface.
		/// </summary>
		private void GetControlData()
		{
			// A fresh collection is filled and then replaces m_parameters, so AvailableParameters
			// returns this rebuilt list after Save or Cancel.
			DataProviderParameterTypeCollection outCollection=new DataProviderParameterTypeCollection();
			DataProviderParameterType outParameter;
			// Walks pnlOptions.Controls in the layout order built by SetControlData; it always
			// ends each parameter pointing at that parameter's label.
			int controlCount=0;
			
			//Loop through configuration parameters and place values in the controls.
			foreach(DataProviderParameterType dataProviderParameter in m_parameters)
			{
				// Hidden parameters have no control, so their current values are kept here and
				// written back unchanged.
				string[] copiedParameters=dataProviderParameter.ParameterValues;
				outParameter=dataProviderParameter;
				if(dataProviderParameter.DataType!=DataProviderParameterDataType.Hidden)
				{
					// Steps past this row's label to its first input control; a Hidden row's label
					// is skipped only by the increment at the end of the loop.
					controlCount++;

					Control getControl;
					string[] dataArray;
					
					switch(dataProviderParameter.DataType)
					{
						// This case is never reached, because Hidden rows are handled by the else
						// branch.
						case DataProviderParameterDataType.Hidden:
							break;
						// Stores "True" or "False", the casing that SetControlData's upper-case
						// test accepts.
						case DataProviderParameterDataType.Boolean:
							getControl=((Panel)pnlOptions).Controls[controlCount];
							if(((CheckBox)getControl).Checked)
							{
								dataArray=new string[1];
								dataArray[0]="True";
								outParameter.ParameterValues=dataArray;
							}
							else
							{
								dataArray=new string[1];
								dataArray[0]="False";
								outParameter.ParameterValues=dataArray;
							}
							break;
						case DataProviderParameterDataType.DateTime:
							getControl=((Panel)pnlOptions).Controls[controlCount];
							dataArray=new string[1];
							// The value is written with DateTime.ToString() in the current
							// culture, and SetControlData later parses it with DateTime.Parse,
							// also in the current culture.
							dataArray[0]=((DateTimePicker)getControl).Value.ToString();
							outParameter.ParameterValues=dataArray;
							break;
						case DataProviderParameterDataType.FilePath:
							getControl=((Panel)pnlOptions).Controls[controlCount];
							dataArray=new string[1];
							dataArray[0]=((TextBox)getControl).Text;
							outParameter.ParameterValues=dataArray;
							// Skips the browse button that follows the text box. In the example
							// layout, File starts at 2, moves to 3 to read the box, moves to 4
							// here, and reaches 5 at the loop end.
							controlCount++;
							break;
						case DataProviderParameterDataType.FolderPath:
							getControl=((Panel)pnlOptions).Controls[controlCount];
							dataArray=new string[1];
							dataArray[0]=((TextBox)getControl).Text;
							outParameter.ParameterValues=dataArray;
							controlCount++;
							break;
						case DataProviderParameterDataType.MultiSelect:
							ArrayList listItems=new ArrayList();
							// Reads exactly ParameterOptions.Length check boxes starting at the
							// first one; the captions are the option texts, so the checked
							// captions become the new values.
							for(int innerParameters=0;innerParameters<dataProviderParameter.ParameterOptions.Length;innerParameters++)
							{
								getControl=((Panel)pnlOptions).Controls[controlCount+innerParameters];
								if(((CheckBox)getControl).Checked)
								{
									listItems.Add(getControl.Text);
								}
							}
							dataArray=new string[listItems.Count];
							for(int innerParameters=0;innerParameters<listItems.Count;innerParameters++)
							{
								dataArray[innerParameters]=Convert.ToString(listItems[innerParameters]);
							}
							outParameter.ParameterValues=dataArray;
							// Together with the increment at the loop end, this skips all N check
							// boxes. For example, with 3 options it adds 2 here and 1 there,
							// leaving the index on the next label.
							controlCount+=dataProviderParameter.ParameterOptions.Length-1;
							break;
						case DataProviderParameterDataType.Password:
							getControl=((Panel)pnlOptions).Controls[controlCount];
							dataArray=new string[1];
							dataArray[0]=((TextBox)getControl).Text;
							outParameter.ParameterValues=dataArray;
							break;
						case DataProviderParameterDataType.SingleSelect:
							ComboBox outComboBox=(System.Windows.Forms.ComboBox)((Panel)pnlOptions).Controls[controlCount];
							dataArray=new string[1];
							// Stores the selected item's text, not its index; with nothing selected the
							// value is kept.
							dataArray[0]=outComboBox.SelectedIndex>=0 ? outComboBox.Items[outComboBox.SelectedIndex].ToString() : copiedParameters[0];
							outParameter.ParameterValues=dataArray;
							break;
						case DataProviderParameterDataType.Text:
							getControl=((Panel)pnlOptions).Controls[controlCount];
							dataArray=new string[1];
							dataArray[0]=((TextBox)getControl).Text;
							outParameter.ParameterValues=dataArray;
							break;
					}
				}
				else
				{
					outParameter.ParameterValues=copiedParameters;
				}
				
				outCollection.Add(outParameter);
				// Moves past the last control of this row, or past the label of a Hidden row, so
				// the next parameter starts at its own label.
				controlCount++;
			}
			m_parameters=outCollection;
		}
		
		private void EvaluateVisibleParameters()
		{
			// The result is visible only if at least one parameter is not Hidden; a null or empty
			// collection counts as nothing visible.
			bool parametersAreVisible=false;

			//Check to see if the list contains anything to edit.
			try
			{
				if(m_parameters!=null && m_parameters.Count>0)
				{
					foreach(DataProviderParameterType parameter in m_parameters)
					{
						if(parameter.DataType!=DataProviderParameterDataType.Hidden)
						{
							parametersAreVisible=true;
							break;
						}
					}
				}
			}
			catch
			{
				// Any error while enumerating is treated as having nothing to show.
				parametersAreVisible=false;
			}

			//Check to see if we have anything in the list.
			if(!parametersAreVisible)
			{
				//We don't have any visible parameters so we don't need a dialog.
				m_applyChanges=true;
			}
			// With nothing visible, ApplyChanges is already true, so a caller can use the values
			// without showing the form.
			m_hasVisibleParameters=parametersAreVisible;
		}

		#endregion

		#region [ Designer Generated Code ]

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed designer components are released when disposing is true; the base class
			// then handles the form itself.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlOptions = new System.Windows.Forms.Panel();
			this.pnlControls = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.dlgFindFile = new System.Windows.Forms.OpenFileDialog();
			this.dlgFindFolder = new System.Windows.Forms.FolderBrowserDialog();
			this.pnlControls.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlOptions
			// 
			this.pnlOptions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlOptions.Location = new System.Drawing.Point(0, 0);
			this.pnlOptions.Name = "pnlOptions";
			this.pnlOptions.Size = new System.Drawing.Size(392, 272);
			this.pnlOptions.TabIndex = 0;
			// 
			// pnlControls
			// 
			this.pnlControls.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.btnCancel,
																					  this.btnSave});
			this.pnlControls.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlControls.Location = new System.Drawing.Point(0, 236);
			this.pnlControls.Name = "pnlControls";
			this.pnlControls.Size = new System.Drawing.Size(392, 36);
			this.pnlControls.TabIndex = 1;
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(312, 8);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(224, 8);
			this.btnSave.Name = "btnSave";
			this.btnSave.TabIndex = 0;
			this.btnSave.Text = "Save";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// ConfigurationDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(392, 272);
			this.ControlBox = false;
			this.Controls.Add(this.pnlControls);
			this.Controls.Add(this.pnlOptions);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConfigurationDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ConfigurationDialog";
			this.Load += new System.EventHandler(this.ConfigurationDialog_Load);
			this.pnlControls.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Gets whether or not this provider has any visisble parameters to configure.
		/// </summary>
		public bool HasVisibleParameters
		{
			get
			{
				// Updated only when AvailableParameters is set.
				return m_hasVisibleParameters;
			}
		}

		/// <summary>
		/// Sets the title used to describe the component.
		/// </summary>
		public string ComponentTitle
		{
			set
			{
				// The given title becomes the form's caption bar text.
				this.Text=value;
			}
		}

		/// <summary>
		/// Gets or sets the available <see cref="DataProviderParameterType"/> collections.
		/// </summary>
		public DataProviderParameterTypeCollection AvailableParameters
		{
			get
			{
				return m_parameters;
			}
			set
			{
				// Must be set with a non-null collection before the form loads, because
				// SetControlData throws an exception when m_parameters is null.
				m_parameters=value;
				// Recomputes HasVisibleParameters each time the collection is replaced, and may
				// set ApplyChanges to true.
				EvaluateVisibleParameters();
			}
		}

		/// <summary>
		/// Gets whether or not the changes should be committed to the parameters.
		/// </summary>
		public bool ApplyChanges
		{
			get
			{
				// False after construction and after Cancel; true after Save, or as soon as a
				// collection with no visible parameters is assigned.
				return m_applyChanges;
			}
		}

		#endregion

		#region [ Members ]

		/// <summary>
		/// Set to false in the constructor, and changed by EvaluateVisibleParameters and the two
		/// button handlers.
		/// </summary>
		private bool m_applyChanges;
		private DataProviderParameterTypeCollection m_parameters;
		private bool m_hasVisibleParameters;
		/// <summary>
		/// Holds the generated rows; GetControlData depends on its child order, so adding any other
		/// child would shift every index.
		/// </summary>
		private System.Windows.Forms.Panel pnlOptions;
		private System.Windows.Forms.Panel pnlControls;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// One shared file dialog; each browse click resets its title and filter before showing it.
		/// </summary>
		private System.Windows.Forms.OpenFileDialog dlgFindFile;
		private System.Windows.Forms.FolderBrowserDialog dlgFindFolder;
		private System.ComponentModel.Container components = null;

		#endregion

		#region [ Event Handlers ]

		private void FileBrowseButton_Click(object sender, System.EventArgs e)
		{
			Button callingControl=(Button)sender;
			// Tag holds the list built in SetControlData: label, text box, then the file-type
			// filter string.
			System.Collections.ArrayList callingParameters=(System.Collections.ArrayList)callingControl.Tag;
			Label itemLabel=(Label)callingParameters[0];
			TextBox itemInput=(TextBox)callingParameters[1];
			string itemValidExtensions=(string)callingParameters[2];
			// The dialog title is built from the row's label text.
			this.dlgFindFile.Title="Find " + itemLabel.Text;
			this.dlgFindFile.Filter=itemValidExtensions;
			// On any result other than OK the text box keeps its old value.
			if(dlgFindFile.ShowDialog(this)==DialogResult.OK)
			{
				itemInput.Text=this.dlgFindFile.FileName;
			}
		}

		private void PathBrowseButton_Click(object sender, System.EventArgs e)
		{
			Button callingControl=(Button)sender;
			System.Collections.ArrayList callingParameters=(System.Collections.ArrayList)callingControl.Tag;
			Label itemLabel=(Label)callingParameters[0];
			TextBox itemInput=(TextBox)callingParameters[1];
			// Only the description changes; the folder dialog keeps its last selected path between
			// clicks.
			this.dlgFindFolder.Description="Find " + itemLabel.Text;
			if(this.dlgFindFolder.ShowDialog(this)==DialogResult.OK)
			{
				itemInput.Text=this.dlgFindFolder.SelectedPath;
			}
		}

		/// <summary>
		/// Layout runs on Load, not in the constructor, so AvailableParameters can be assigned
		/// after the form is created.
		/// </summary>
		private void ConfigurationDialog_Load(object sender, System.EventArgs e)
		{
			//Retrieve control data and display it.
			SetControlData();
		}

		/// <summary>
		/// Cancel reads the controls exactly as Save does, so AvailableParameters holds the edited
		/// values either way; only ApplyChanges tells the caller whether to use them.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			//Retrieve control data from the configuration dialog.
			GetControlData();

			// Set after GetControlData, so this handler decides the final value of the flag.
			m_applyChanges=false;
			Close();
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			//Retrieve control data from the configuration dialog.
			GetControlData();

			// The caller checks this flag after the form closes to decide whether to commit the
			// edited parameters.
			m_applyChanges=true;
			Close();
		}
		#endregion
	}
}
