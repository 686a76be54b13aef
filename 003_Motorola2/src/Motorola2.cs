using Symbol.Keyboard;

namespace Motorola2
{
	public class Motorola2
	{
			private string cab;
			/// <summary>
			/// Camera scanner created with the object. InitCAB enables it and StopCAB disables it.
			/// </summary>
			Symbol.Barcode2.Barcode2 MyBarcode = new Symbol.Barcode2.Barcode2(Symbol.Barcode2.DEVICETYPES.CAMERA);

		public Motorola2()
		{
		}

		
		/// <summary>
		/// Returns the currently active key state without changing it.
		/// </summary>
		/// <returns>The key state reported by the keypad.</returns>
			public int GetKeybState()
			{
				KeyPad keyPad = new KeyPad();
				return keyPad.GetKeyStateEx();
			}
		

		/// <summary>
		/// Restores the given key state on the keypad.
		/// </summary>
		/// <param name="keyState"></param>
			public void SetKeybState(int keyState)
			{
				KeyPad key = new KeyPad();
				key.SetKeyState(keyState,0,false);		
			}

			
		/// <summary>
		/// Enables the scanner, hooks its events and starts a read.
		/// </summary>
		/// <returns>Returns a status string.</returns>
			public string InitCAB()
			{
				
				this.MyBarcode.Config.GetAllParameters();
				this.MyBarcode.Enable();                         //powering UP Scan Light
				// Removing the handlers before adding them keeps one subscription each when
				// InitCAB runs again.
				this.MyBarcode.OnScan	-= new Symbol.Barcode2.Barcode2.OnScanHandler(MyBarcode_OnScan);
				this.MyBarcode.OnStatus	-= new Symbol.Barcode2.Barcode2.OnStatusHandler(MyBarcode_OnStatus);
				this.MyBarcode.OnScan	+= new Symbol.Barcode2.Barcode2.OnScanHandler(MyBarcode_OnScan);
				this.MyBarcode.OnStatus	+= new Symbol.Barcode2.Barcode2.OnStatusHandler(MyBarcode_OnStatus);
				this.MyBarcode.Config.TriggerMode = Symbol.Barcode2.TRIGGERMODES.AUTOCAPTURE;	// Sets Autocapture Scanning Mode
				this.MyBarcode.Config.ScanDataSize = 7905;
				// Arms the first read. Each OnScan arms the next one, so reading continues until
				// StopCAB.
				this.MyBarcode.Scan(5000);							// Tells engine that we want to scan
				return "CAB ON";
			}

		
			public void StopCAB()
			{
				MyBarcode.Disable();// Powering off the light
			}


		/// <summary>
		/// This Delegates the scandata via scancollection
		/// </summary>
		/// <param name="scancollection"></param>
			private void MyBarcode_OnScan(Symbol.Barcode2.ScanDataCollection scancollection)
			{
				// Re-armed before the result is looked at, so reading goes on whatever this read
				// gave.
				Symbol.Barcode2.Results result = MyBarcode.Scan();	// Initiate an aquire of another label

				if (scancollection.GetFirst.Result == Symbol.Barcode2.Results.SUCCESS)
				{
					Cab=scancollection.GetFirst.Text;
				}
				else
				{
					// A failed read clears Cab, so Cab holds only the latest successful read or
					// empty.
					Cab="";
				}
			}


		/// <summary>
		/// This Delegates statusdata info if needed
		/// </summary>
		/// <param name="statusdata"></param>
			private void MyBarcode_OnStatus(Symbol.Barcode2.StatusData statusdata)
			{
			}
		public string Cab
		{
			get
			{
				return cab;
			}
			set
			{
				cab = value;
			}
		
		}
	}
}
