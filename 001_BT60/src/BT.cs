using System.IO.Ports;

namespace LorsaLix
{
    /// <summary>
    /// Bluetooth d'un terminal : le port série et la mise en marche de la radio
    /// </summary>
    abstract class BT
    {
        /// <summary>
        /// Created with the base; BTD6000 and BTMC45 both set its read and write timeouts to 3000
        /// ms.
        /// </summary>
        protected SerialPort BTSerialPort = new SerialPort();

        public abstract string BTOn();

        public abstract string BTOff();

        public abstract string QuiSuisJe();
    }
}
