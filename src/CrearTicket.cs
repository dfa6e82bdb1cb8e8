/*
 * Builds the text of a receipt for an ESC/POS thermal printer in one StringBuilder, then sends it
 * raw to a named printer. Layout methods for left, right, centred and word-wrapped text, item
 * rows, totals and separator rules each append lines sized to the width in maxCar. Bold, cut and
 * drawer commands go into the same buffer as plain text. Images, either a logo file or a generated
 * QR code, are scaled and turned into black-and-white dots by GetBitmapData, packed into 24-dot
 * bit-image bands by GetImagen, and appended as a string. ImprimirTicket appends the cut commands
 * and sends everything gathered so far, so one instance serves one ticket.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;

namespace ImpresoraTickets
{
    /// <summary>
    /// Holds a monochrome image as a row-major bit array, where bit y * Width + x is true for a
    /// dark dot, together with the scaled size that GetBitmapData computed.
    /// </summary>
    public class BitmapData
    {
        public BitArray Dots { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
    }

    public class CrearTicket
    {
        #region Textos y propiedades
        /// <summary>
        /// Accumulates the whole ticket. Every layout method appends to it and nothing clears it.
        /// </summary>
        StringBuilder linea = new StringBuilder();
        /// <summary>
        /// Padding, wrapping and rule length all follow this value. The 14/7/11 item columns and
        /// the 29-character total label are fixed numbers and do not follow it.
        /// </summary>
        int maxCar = 32; //Cantidad de caracteres por línea del ticket.
        private const Char ESC = (char)0x1B;
        private const Char BOLD = 'E';
        private const Char OFF = (char)0x0;
        private const Char ON = (char)0x1;
        private System.Drawing.Image headerImage;
        /// <summary>
        /// Returns ESC, 'E' and 1. Callers pass it through TextoIzquierda, so the command sits on a
        /// line of its own in the buffer.
        /// </summary>
        public static string NegritaON()
        {
            return ESC + BOLD.ToString() + ON;
        }
        /// <summary>
        /// Same sequence as NegritaON, but with 0 as the last byte.
        /// </summary>
        public static string NegritaOFF()
        {
            return ESC + BOLD.ToString() + OFF;
        }
        #endregion
        #region Propiedades
        public System.Drawing.Image HeaderImage
        {
            get { return headerImage; }
            set
            {
                if (this.headerImage != value)
                {
                    this.headerImage = value;
                }
            }
        }
        #endregion
        #region Metodos
        //Metodos para imprimir algunos renglones que se usan generalmente.
        public string lineasGuion()
        {
            // Builds a rule of maxCar dashes (32 by default) and appends it. The value returned is
            // the entire buffer so far, not just the rule, and the callers shown ignore it.
            string linea = "";
            for (int i = 0; i < this.maxCar; i++)
            {
                linea += "-";
            }
            return this.linea.AppendLine(linea).ToString();
        }
        public string lineasIgual()
        {
            // Same as lineasGuion, but the rule is made of '=' characters.
            string linea = "";
            for (int i = 0; i < this.maxCar; i++)
            {
                linea += "=";
            }
            return this.linea.AppendLine(linea).ToString();
        }

        public string completarEspacios(int inicio, int resta)
        {
            // Returns the padding that, placed after a label of length inicio, pushes a value of
            // length resta to the right edge: maxCar - resta - inicio spaces. Example: "Descuento:
            // " (11) and a 7-character value give 32 - 7 - 11 = 14 spaces, so the line is exactly
            // 32. An inicio above maxCar is reduced by maxCar once. When label and value together
            // exceed the width, the loop does not run and the result is "".
            string o="";
            //sirve para imprimir desde +- la mitad asi quedan distribuidos equitativamente los datos que se imprimen
            if (inicio > this.maxCar)
                inicio -= this.maxCar;
            for (int i = inicio; i < this.maxCar - resta; i++)
                o += " ";
            return o;
        }

        public void TextoIzquierda(String texto)
        {          
            // Hard-wraps text into maxCar-wide slices, splitting words wherever they fall. Example
            // with 70 characters: i = 70 appends 0..31, i = 38 appends 32..63, and i = 6 ends the
            // loop, so characters 64..69 go on the last line. A null text throws on Length.
            if (texto.Length > this.maxCar)
            {
                int inicio = 0;
                for (int i = texto.Length; i > this.maxCar; i -= this.maxCar)
                {
                    this.linea.AppendLine(texto.Substring(inicio, this.maxCar));
                    inicio = inicio + this.maxCar;
                }
                this.linea.AppendLine(texto.Substring(inicio, texto.Length - inicio));
            }
            else
                this.linea.AppendLine(texto);
        }

        //Este método la utilizan quienes requieren que la leyenda aparezca completa.
        public void TextoIzquierdaSinCorte(String texto)
        {
            // Wraps without splitting words. Each space stays attached to the word before it, and
            // words are removed from the front of texto as they are placed. total counts the
            // characters appended, and the outer loop ends once it reaches the original length.
            if (texto.Length > this.maxCar)
            {
                String renglon = "";
                int largoRenglon = 0;
                int total = 0;
                int largoTexto = texto.Length;
                while (total < largoTexto)
                {
                    while (largoRenglon < this.maxCar)
                    {
                        if (texto.IndexOf(' ') > -1)
                        {
                            largoRenglon += texto.Substring(0, texto.IndexOf(' ') + 1).Length;
                            // A word is kept while the line stays under maxCar, so wrapped lines
                            // hold at most maxCar - 1 characters; a longer word takes a line of its own.
                            if (largoRenglon < this.maxCar || renglon.Length == 0)
                            {
                                renglon += texto.Substring(0, texto.IndexOf(' ') + 1);
                                texto = texto.Remove(0, texto.IndexOf(' ') + 1);
                            }
                        }
                        else
                        {
                            // The last word (no space left in texto) joins the current line only
                            // if it fits. Otherwise the current line is flushed and the word
                            // starts a new one. Setting largoRenglon above maxCar forces the inner
                            // loop to exit, so the line is appended below.
                            if ((largoRenglon + texto.Length) < this.maxCar)
                            {
                                renglon += texto.Substring(0, texto.Length);
                                texto = texto.Remove(0, texto.Length);
                                largoRenglon = this.maxCar + 1;
                            }
                            else
                            {
                                this.linea.AppendLine(renglon);
                                total = total + renglon.Length;
                                renglon = "";
                                renglon += texto.Substring(0, texto.Length);
                                texto = texto.Remove(0, texto.Length);
                                largoRenglon = this.maxCar + 1;
                            }
                        }
                    }
                    this.linea.AppendLine(renglon);
                    total = total + renglon.Length;
                    renglon = "";
                    largoRenglon = 0;
                }
                return;
            }
            else
                this.linea.AppendLine(texto);
        }

        public void TextoDerecha(String texto)
        {
            // Slices long text the same way as TextoIzquierda, then left-pads the final piece with
            // maxCar minus its length. Example: "Total" (5 characters) gets 27 spaces and ends at
            // column 32.
            if (texto.Length > this.maxCar)
            {
                int inicio = 0;
                for (int i = texto.Length; i > this.maxCar; i -= this.maxCar)
                {
                    this.linea.AppendLine(texto.Substring(inicio, this.maxCar));
                    inicio = inicio + this.maxCar;
                }

                String o = "";
                for (int i = 0; i < (this.maxCar - texto.Substring(inicio, texto.Length - inicio).Length); i++)
                    o += " ";
                this.linea.AppendLine(o + texto.Substring(inicio, texto.Length - inicio));
            }
            else
            {
                String o = "";
                for (int i = 0; i < (this.maxCar - texto.Length); i++)
                    o += " ";
                this.linea.AppendLine(o + texto);
            }
        }

        public void TextoCentro(String texto)
        {
            // Only the last slice of a long text is centred. Padding is half the free width
            // rounded down, so "ORIGINAL" (8) gets (32 - 8) / 2 = 12 leading spaces, and an odd
            // remainder leaves the extra space on the right.
            if (texto.Length > this.maxCar)
            {
                int inicio = 0;
                for (int i = texto.Length; i > this.maxCar; i -= this.maxCar)
                {
                    this.linea.AppendLine(texto.Substring(inicio, this.maxCar));
                    inicio = inicio + this.maxCar;
                }

                String o = "";
                int cantidadDeEspacios = (this.maxCar - texto.Substring(inicio, texto.Length - inicio).Length) / 2;
                for (int i = 0; i < cantidadDeEspacios; i++)
                    o += " ";
                this.linea.AppendLine(o + texto.Substring(inicio, texto.Length - inicio));
            }
            else
            {
                String o = "";
                int cantidadDeEspacios = (this.maxCar - texto.Length) / 2;
                for (int i = 0; i < cantidadDeEspacios; i++)
                    o += " ";
                this.linea.AppendLine(o + texto);
            }
        }

        public void EncabezadoVenta()
        {
            this.lineasGuion();
            // These headings are fixed literals and do not adapt to maxCar.
            this.linea.AppendLine("ITEM                            ");
            this.linea.AppendLine("CANT |IVA                |PRECIO");
            this.lineasGuion();
        }

        public void AgregarTotales(string texto, decimal total)
        {
            string textoFinal, totalString;
            string renglon="";
            // The label is cut to 29 characters. The amount is formatted with "#,#.00" in the
            // current culture, for example 1.234,50 (8 characters), then spaces fill 32 - 5 - 8 =
            // 19 columns for a label such as "TOTAL". A total of 0 formats as ".00". If label and
            // amount exceed the width, no padding is added and the line runs over.
            if (texto.Length > 29)
            {
                //Corta el string si se pasa de 29 caracteres
                textoFinal = texto.Remove(29, texto.Length - 29);
            }
            else
                textoFinal = texto;
            renglon = textoFinal;
            totalString = total.ToString("#,#.00");

            var cantidadDeEspacios = (this.maxCar - (textoFinal.Length + totalString.Length));
            for (int i = 0; i < cantidadDeEspacios; i++)
            {
                renglon += " ";
            }

            renglon += totalString;
            this.linea.AppendLine(renglon);
        }

        /// <summary>
        /// Columns: 14 for the description, 7 for the quantity and 11 for the price, both numbers
        /// right-aligned. Example: precio 150,50 (6 chars) gets 5 leading spaces.
        /// </summary>
        public void AgregaArticulo(String articulo, int cant, decimal precio)
        {

            // Both limits are checked on the default ToString text, which is the same text written
            // into the columns. The decimal therefore keeps its own scale, so 150.50 counts as 6
            // characters.
            if (cant.ToString().Length <= 7 && precio.ToString().Length <= 11)
            {
                String espacios = "";
                String temp = "";
                bool inserto = false;
                int numeroAColocar;

                // The quantity and price columns are built first in temp. Example: a 30-character
                // description gives characters 0..13 plus temp, then 14..27, then the last 2
                // characters on a line of their own.
                if (articulo.Length > 14)
                {
                    //Encontrar la cantidad de espacios necesarios
                    numeroAColocar = 7 - cant.ToString().Length;
                    espacios = "";
                    for (int i = 0; i < numeroAColocar; i++)
                        espacios += " ";
                    temp += espacios + cant.ToString();

                    numeroAColocar = 11 - precio.ToString().Length;
                    espacios = "";
                    for (int i = 0; i < numeroAColocar; i++)
                        espacios += " ";
                    temp += espacios + precio.ToString();

                    int inicio = 0;
                    // Only the first 14-char slice carries the quantity and price; the rest of the
                    // description follows on plain lines.
                    for (int i = articulo.Length; i > 14; i -= 14)
                    {
                        if (!inserto)
                        {
                            this.linea.AppendLine(articulo.Substring(inicio, 14) + temp);
                            inserto = true;
                        }
                        else
                        {
                            this.linea.AppendLine(articulo.Substring(inicio, 14));
                        }
                        inicio = inicio + 14;
                    }
                    this.linea.AppendLine(articulo.Substring(inicio, articulo.Length - inicio));
                }
                else
                {
                    //Encontrar la cantidad de espacios necesarios
                    for (int i = 0; i < (14 - articulo.Length); i++)
                    {
                        espacios += " ";
                    }
                    temp = articulo + espacios;
                    numeroAColocar = 7 - cant.ToString().Length;
                    espacios = "";
                    for (int i = 0; i < numeroAColocar; i++)
                    {
                        espacios += " ";
                    }
                    temp += espacios + cant.ToString();
                    numeroAColocar = 11 - precio.ToString().Length;
                    espacios = "";
                    for (int i = 0; i < numeroAColocar; i++)
                    {
                        espacios += " ";
                    }
                    temp += espacios + precio.ToString();
                    this.linea.AppendLine(temp);
                }
            }
            else
            {
                // The notice is appended to the buffer before the exception is thrown, so it stays
                // there if the caller catches the exception and prints anyway.
                this.linea.AppendLine("Los valores ingresados para esta fila");
                this.linea.AppendLine("superan las columnas soportdas por éste.");
                throw new Exception("Los valores ingresados para algunas filas del ticket\nsuperan las columnas soportdas por éste.");
            }
        }

        public void CortaTicket()
        {
            // Appends two ESC/POS sequences, ESC m and ESC d with a zero count, each followed by a
            // line break. ImprimirTicket calls this just before sending, so they land after all
            // content.
            this.linea.AppendLine("" + ESC + "m");
            this.linea.AppendLine("" + ESC + (char)0x64 + (char)0x00);
        }

        public void Pie()
        {
            
            // Loads imagen/logoafip.jpg from the executing assembly's folder. If the file is
            // missing, GetImagen returns null and AppendLine adds only a line break.
            String path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "imagen/logoafip.jpg");

            String image = GetImagen(path);
            this.linea.AppendLine(image);
        }
        public void QR(String lineaQr)
        {
            // Encodes the text with error-correction level Q at 20 pixels per module.
            // GetBitmapData later rescales the result to 300 dots wide.
            QRCoder.QRCodeGenerator qrGenerator = new QRCoder.QRCodeGenerator();
            QRCoder.QRCodeData qrCodeData = qrGenerator.CreateQrCode(lineaQr, QRCoder.QRCodeGenerator.ECCLevel.Q);
            QRCoder.QRCode qrCode = new QRCoder.QRCode(qrCodeData);
            Bitmap qrCodeImage = qrCode.GetGraphic(20);
            string ImageFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\QR";
            if (!Directory.Exists(ImageFolder))
            {
                Directory.CreateDirectory(ImageFolder);
            }
            // Every call overwrites the same qr.jpg under the user's application data folder. The
            // image is read back by GetImagen before the method returns.
            string imagePath = ImageFolder + "\\qr.jpg";
            qrCodeImage.Save(imagePath, System.Drawing.Imaging.ImageFormat.Jpeg);
            qrCodeImage.Dispose();

            string image = GetImagen(imagePath);
            this.linea.AppendLine(image);
        }

        public void AbreCajon()
        {
            // The ESC/POS drawer-pulse command, ESC p followed by its three parameter bytes, is
            // appended as text so that it goes out with the rest of the buffer.
            this.linea.AppendLine("" + ESC + (char)0x70 + (char)0x00 + (char)0x0F + (char)0x96);
        }

        #region Imprimir
        public void ImprimirTicket(string impresora)
        {
            //Corto el ticket
            this.CortaTicket();
            //Imprimo
            RawPrinterHelper.SendStringToPrinter(impresora, linea.ToString());
        }



        public void ImprimirTicket1(string impresora, byte[] l)
        {
            // Sends the caller's bytes directly, bypassing the buffer and adding no cut.
            RawPrinterHelper.SendStringToPrinter1(impresora, l);
        }

       


        public void ImprimirTicket1(string impresora, String l)
        {
           // Sends the given string as is, ignoring the buffer and adding no cut.
           RawPrinterHelper.SendStringToPrinter(impresora, l);

            
        }
        #endregion

        #region Imagenes
        public static string GetImagen(String path)
        {
            // Returns null for a missing file.
            if (!File.Exists(path))
            {
                return null;
            }
            BitmapData data = CrearTicket.GetBitmapData(path);
            BitArray dots = data.Dots;
            byte[] width = BitConverter.GetBytes(data.Width);

            int offset = 0;
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            // ESC @ resets the printer. ESC 3 24 then sets the line spacing to the 24-dot band
            // height so that consecutive bands touch. BinaryWriter writes each of these ASCII
            // chars as one byte.
            writer.Write(ESC);
            writer.Write('@');
            writer.Write(ESC);
            writer.Write('3');
            writer.Write((byte)24);

            // Each pass emits one band 24 dots tall. For every column it writes 3 bytes, each
            // holding 8 vertical dots with the top dot in the high bit.
            while (offset < data.Height)
            {
                writer.Write(ESC);
                writer.Write('*');         // bit-image mode
                writer.Write((byte)33);    // 24-dot double-density
                // The width goes out as a little-endian pair. For 300 dots that is 44 and 1, since
                // 44 + 1 × 256 = 300.
                writer.Write(width[0]);  // width low byte
                writer.Write(width[1]);  // width high byte

                for (int x = 0; x < data.Width; ++x)
                {
                    for (int k = 0; k < 3; ++k)
                    {
                        byte slice = 0;
                        for (int b = 0; b < 8; ++b)
                        {
                            // Because offset is a multiple of 24, y equals offset + 8k + b.
                            // Example: offset 24, k = 1, b = 3 gives (3 + 1) × 8 + 3 = 35. Rows
                            // past the image's last row fall outside dots and print white.
                            int y = (((offset / 8) + k) * 8) + b;
                            int i = (y * data.Width) + x;
                            bool v = false;
                            if (i < dots.Length)
                            {
                                v = dots[i];
                            }
                            slice |= (byte)((v ? 1 : 0) << (7 - b));
                        }
                        writer.Write(slice);
                    }
                }
                offset += 24;
                // The line feed prints the band and advances the paper by the 24-dot spacing set
                // above.
                writer.Write((char)0x0A);
            }
            // Restore the line spacing to the default of 30 dots.
            writer.Write(ESC);
            writer.Write('3');
            writer.Write((byte)30);
            writer.Flush();
            byte[] bytes = stream.ToArray();
            // The command bytes become text through Encoding.Default so they can join the string
            // buffer.
            return Encoding.Default.GetString(bytes);
        }
        public static BitmapData GetBitmapData(String bmpFileName)
        {
            // Scales the image to 300 dots wide and keeps the aspect ratio, truncating the height.
            // Each output dot samples the source pixel at (x / scale, y / scale). Example: a 600 ×
            // 200 image gives scale 0.5 and 300 × 100 dots, and dot (10, 4) reads pixel (20, 8).
            using (var bitmap = (Bitmap)Image.FromFile(bmpFileName))
            {
                var threshold = 127;
                var index = 0;

                double multiplier = 300; // this depends on your printer model. for Beiyang you should use 1000
                double scale = multiplier / bitmap.Width;
                int xheight = (int)(bitmap.Height * scale);
                int xwidth = (int)(bitmap.Width * scale);

                var dimensions = xwidth * xheight;
                var dots = new BitArray(dimensions);

                for (var y = 0; y < xheight; y++)
                {
                    for (var x = 0; x < xwidth; x++)
                    {
                        int _x = (int)(x / scale);
                        int _y = (int)(y / scale);
                        var color = bitmap.GetPixel(_x, _y);
                        // Weighted luminance: a pixel is dark, and its dot printed, when R × 0.3 +
                        // G × 0.59 + B × 0.11 falls below 127.
                        var luminance = (int)(color.R * 0.3 + color.G * 0.59 + color.B * 0.11);
                        dots[index] = (luminance < threshold);
                        index++;
                    }
                }

                var data = new BitmapData();
                data.Dots = dots;
                data.Height = xheight;
                data.Width = xwidth;

                return data;
            }
        }
        #endregion
        #endregion
    }
}
