// STAND-IN for HandHeldProducts.Embedded(.Utility), the SDK of the Honeywell D6000 (not Honeywell's code):
// only the members that 001_BT60 calls. The terminal has a Bluetooth radio, off at first; its state
// lasts for the process. Each radio switched writes one line to standard error.
using System;
using System.Collections.Generic;

namespace HandHeldProducts.Embedded.Utility
{
    public class WirelessManager : IDisposable
    {
        public enum Radios { Bluetooth }
        public enum RadioState { Off, On }

        private static readonly Dictionary<Radios, RadioState> s_clRadios =
            new Dictionary<Radios, RadioState> { { Radios.Bluetooth, RadioState.Off } };

        public bool IsRadioPresent(Radios eRadio) { return s_clRadios.ContainsKey(eRadio); }

        public RadioState GetRadioState(Radios eRadio) { return s_clRadios[eRadio]; }

        public void SetRadioState(Radios eRadio, RadioState eEtat, bool bAttendre, bool bPersistant)
        {
            s_clRadios[eRadio] = eEtat;
            Console.Error.WriteLine("D6000 : radio " + eRadio + " " + eEtat);
        }

        public void Dispose()
        {
        }
    }
}
