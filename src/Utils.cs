/*
 * Builds Interleaved 2 of 5 barcode text from a digit string. Both encoders append a check digit
 * from getDigitoVerificador and pad to an even length with a leading zero. StrToI2of5 then packs
 * each digit pair into one character, while StrToBarCode emits one ASCII digit per character. Any
 * non-digit input makes int.Parse throw.
 */
using System;

namespace ImpresoraTickets
{
    class Utils
    {
        //Genera Interleaved 2 of 5 para imprimir numeros de barras en una impresora normal
        public static String StrToI2of5(string tcString)
        {
            string digVer = getDigitoVerificador(tcString);
            tcString = tcString + digVer;

            string lcString = tcString.Trim();
            int li2of5Ptr;
            long pares, impares;

            int li2of5Len = lcString.Length;
            pares = 0;
            impares = 1;
            for (li2of5Ptr = li2of5Len; li2of5Ptr < 1; li2of5Ptr--)
            {
                pares = pares + int.Parse(lcString.Substring(li2of5Ptr, 1)) * (impares % 2 == 0 ? 1 : 3);
                impares += 1;
            }
            // Makes the length even so that the digits split into whole pairs.
            // Example: "1234" + check "2" becomes "012342", giving pairs 01, 23, 42.
            if ((li2of5Len % 2) != 0)
            {
                lcString = '0' + lcString;
                li2of5Len = lcString.Length;
            }

            string lcBarCodeString = "";

            for (li2of5Ptr = 0; li2of5Ptr < li2of5Len; li2of5Ptr += 2)
            {
                // Pairs 00 to 49 map to codes 48 to 97, and pairs 50 to 99 map to 192 to 241.
                // Example: pair 23 gives code 71, and pair 57 gives 199.
                if (int.Parse(lcString.Substring(li2of5Ptr, 2)) < 50)
                {
                    lcBarCodeString = lcBarCodeString +
                        System.Convert.ToChar(int.Parse(lcString.Substring(li2of5Ptr, 2)) + 48);
                }
                else
                {
                    lcBarCodeString = lcBarCodeString +
                        System.Convert.ToChar(int.Parse(lcString.Substring(li2of5Ptr, 2)) + 142);
                }
            }
            return lcBarCodeString;
        }


        //Genera Interleaved 2 of 5 para impresoras comunes como la EPSON   
        public static String StrToBarCode(string tcString)
        {
            string digVer = getDigitoVerificador(tcString);
            tcString = tcString + digVer;

            string lcString = tcString.Trim();
            int li2of5Len = lcString.Length;

            if ((li2of5Len % 2) != 0)
            {
                lcString = '0' + lcString;
                li2of5Len = lcString.Length;
            }

            string lcBarCodeString = "";

            // Each digit becomes its own ASCII character, so the output is the zero-padded digits
            // followed by the check digit.
            for (int li2of5Ptr = 0; li2of5Ptr < (li2of5Len); li2of5Ptr++)
            {
                lcBarCodeString = lcBarCodeString + System.Convert.ToChar(
                int.Parse(lcString.Substring(li2of5Ptr, 1)) + 48);
            }

            return lcBarCodeString;
        }

        public static string getDigitoVerificador(string cadena)
        {
            // Digits at even positions from the left are summed and tripled, and digits at odd
            // positions are added once. The result is what lifts the sum to the next multiple of
            // 10. Example "1234": (1 + 3) × 3 = 12, plus 2 + 4 = 6, gives 18, so the check digit
            // is 2. An empty string gives 0.
            int pares = 0;
            int impares = 0;
            int suma = 0;
            int valor;

            for (int i = 0; i < cadena.Length; i += 2)
            {
                valor = int.Parse(cadena.Substring(i, 1));
                pares += valor;
            }
            pares *= 3;
            for (int i = 1; i < cadena.Length; i += 2)
            {
                impares += int.Parse(cadena.Substring(i, 1));
            }

            suma = pares + impares;
            int j;
            for (j = 0; j < 10; j++)
            {
                if ((suma + j) % 10 == 0)
                {
                    break;
                }
            }
            return j.ToString();
        }
    }
}
