/*
 * Switches the device's Bluetooth radio on and off through a WirelessManager and reports the
 * outcome as a string instead of throwing. BTOn and BTOff each create their own manager, check
 * that the radio is present and in the opposite state, change it, and dispose the manager in
 * finally on every path. The constructor sets 3000 read and write timeouts on the inherited
 * BTSerialPort.
 */
using System;

using Symbol.WPAN;
using Symbol.WPAN.Bluetooth;

using HandHeldProducts.Embedded;
using HandHeldProducts.Embedded.Utility;

namespace LorsaLix
{
    class BTD6000 : BT
    {
  
        public BTD6000()
            : base()
        {
            

            BTSerialPort.ReadTimeout = 3000;
            BTSerialPort.WriteTimeout = 3000;

        }

       
        #region implementation BT

        public override string BTOn()
        {
            WirelessManager wm = new WirelessManager();

            try
            {
                if (wm.IsRadioPresent(WirelessManager.Radios.Bluetooth))
                {

                    // Only a radio reported Off is switched on; any other state returns the
                    // already-on message without calling SetRadioState.
                    if (wm.GetRadioState(WirelessManager.Radios.Bluetooth) == WirelessManager.RadioState.Off)
                    {
                        wm.SetRadioState(WirelessManager.Radios.Bluetooth, WirelessManager.RadioState.On, true, false);
                        return "OK";
                    }
                    else
                    {
                        return "BlueTooth déjà allumé.";
                    }


                }
                else
                {
                    return "BlueTooth non présent.";
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the presence check, becomes a message prefixed
                // with the method name, so callers can only detect success by comparing against
                // "OK".
                return "BTOn : " + ex.Message;
            }
            finally
            {
                // Runs after every return and after the catch, so the manager is released
                // whichever message is returned.
                wm.Dispose();
            }



        }


        public override string BTOff()
        {

            WirelessManager wm = new WirelessManager();

            try
            {


                if (wm.IsRadioPresent(WirelessManager.Radios.Bluetooth))
                {

                    // Only a radio reported On is switched off; in any other state nothing is
                    // changed.
                    if (wm.GetRadioState(WirelessManager.Radios.Bluetooth) == WirelessManager.RadioState.On)
                    {
                        wm.SetRadioState(WirelessManager.Radios.Bluetooth, WirelessManager.RadioState.Off, true, false);
                        return "OK";
                    }
                    else
                    {
                        return "BlueTooth déjà éteint.";
                    }


                }
                else
                {
                    return "BlueTooth non présent.";
                }
            }
            catch (Exception ex)
            {
                return "BTOff : " + ex.Message;
            }
            finally
            {
                wm.Dispose();
            }


            
            
        }


        public override string QuiSuisJe()
        {
            // Fixed identifier for this implementation.
            return "D6000";
        }

        #endregion
    }
}
