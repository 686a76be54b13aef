/*
 * Enables and disables Bluetooth through one Bluetooth object created with the instance, turning
 * any exception into a message prefixed with the method name. Neither method checks presence or
 * current state first, so "OK" means only that the call did not throw.
 */
using System;
using Symbol.WPAN;
using Symbol.WPAN.Bluetooth;





namespace LorsaLix
{
    internal class BTMC45:BT
    {
        /// <summary>
        /// Created once per instance and reused by both BTOn and BTOff.
        /// </summary>
        Bluetooth blueTooth = new Bluetooth();


        
        public BTMC45():base()
        {
            

            BTSerialPort.ReadTimeout = 3000;
            BTSerialPort.WriteTimeout = 3000;

        }

        

        #region implementation BT

        public override string BTOn()
        {
            
            //module bluetooth Symbol
            try
            {
                blueTooth.Enable();
                return "OK";

            }
            catch (Exception ex)
            {
                return "MC45BTOn : " + ex.Message;
            }

        }


        public override string BTOff()
        {

            //module bluetooth Symbol
            try
            {
                blueTooth.Disable();
                return "OK";

            }
            catch (Exception ex)
            {
                return "MC45BTOff : " + ex.Message;
            }

        }


        public override string QuiSuisJe()
        {
            return "MC45";
        }

        #endregion

    }
}
