/*
 * xUnit tests that print to temporary files instead of real printers and then compare the bytes
 * received. Helpers create the file, run a ticket build and read the file back with the same ANSI
 * encoding used to send it. The tests check section order and filter effects for both designs,
 * text alignment and wrapping, column limits, barcode encoding, the cash-drawer bytes and image
 * rasterizing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using ImpresoraTickets;
using Xunit;

// QR() escribe y relee siempre el mismo archivo: las pruebas no corren en paralelo.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ImpresoraTicketsTests
{
    const string ESC = "\x1B";
    /// <summary>
    /// Every ticket sent by ImprimirTicket is expected to end with this sequence.
    /// </summary>
    const string Corte = ESC + "m\n" + ESC + "d\0\n";
    const string Leyenda = "Consulte https://servicios1.afip.gob.ar/clavefiscal/qr/verif.aspx para validar";

    // Nombre de "impresora" para el reemplazo de stubs/: un archivo vacío que recibe los bytes.
    static string NuevaImpresora()
    {
        return Path.GetTempFileName();
    }

    static string Recibido(string impresora)
    {
        // Decoding with Encoding.Default mirrors SendStringToPrinter, so the text read back
        // compares directly with the string that was built.
        return Encoding.Default.GetString(File.ReadAllBytes(impresora));
    }

    /// <summary>
    /// Runs `armar` on a fresh CrearTicket, prints it to a new temp file and returns the decoded
    /// contents.
    /// </summary>
    static string Imprimir(Action<CrearTicket> armar)
    {
        string impresora = NuevaImpresora();
        CrearTicket ticket = new CrearTicket();
        armar(ticket);
        ticket.ImprimirTicket(impresora);
        return Recibido(impresora);
    }

    /// <summary>
    /// `filtros` switches every display flag except `mostrarLey27743`, which stays true in both
    /// cases. `empresa.mail` is never set, so it stays empty.
    /// </summary>
    static Documento NuevoDocumento(bool filtros, string tipo)
    {
        Documento doc = new Documento();
        FiltrosTicket f = doc.filtrosTicket;
        f.mostrarCUIT = f.mostrarDireccion = f.mostrarCondicionIVA = f.mostrarEmail = f.mostrarWeb = filtros;
        f.mostrarOriginal = f.mostrarTipoFactura = f.mostrarNumeroComprobante = f.mostrarFecha = filtros;
        f.mostrarCAE = f.mostrarComprobantePDF = f.mostrarInformacionAlPie = filtros;
        f.mostrarLey27743 = true;
        doc.empresa.cuit = "30-71234567-8";
        doc.empresa.direccion = "Av. Siempre Viva 742";
        doc.empresa.provincia = "Cordoba";
        doc.empresa.condicionIva = "IVA Responsable Inscripto";
        doc.empresa.web = "www.tienda.com.ar";
        doc.moneda.descripcionCorta = "$";
        doc.detalles.Add(new Detalles { cantidad = 2, precio = 150.50m, articulo = new Articulo { descripcion = "Remera" } });
        doc.ley27743 = new Dictionary<string, string> { { "IVA contenido", "$ 52,23" } };
        doc.tipo = tipo;
        doc.tipoCodigo = "006";
        doc.puntoVenta = "0003";
        doc.numeroComprobante = "00001234";
        doc.fecha = "13/12/2026";
        doc.total = 1234.5m;
        doc.cae = "74123456789012";
        doc.vencimientoCae = "23/12/2026";
        doc.qr = "https://www.afip.gob.ar/fe/qr/?p=e30=";
        doc.linkDescargaQR = "https://www.tienda.com.ar/comprobantes/1234.pdf";
        doc.leyendaDocumento = Leyenda;
        doc.observacionDocumento = "Cambios dentro de los 30 dias";
        return doc;
    }

    static int Imagenes(string texto)
    {
        // Counts the headers that each raster image starts with. Splitting on the header yields
        // one more piece than there are matches.
        return texto.Split(new[] { ESC + "@" + ESC + "3\x18" }, StringSplitOptions.None).Length - 1;
    }

    [Fact]
    public void FacturaDefault_ImprimeElComprobanteCompletoEnUnSoloTrabajo()
    {
        Documento doc = NuevoDocumento(true, "Factura B");
        doc.descuento = "12,50";
        string impresora = NuevaImpresora();

        new FacturaDefault().imprimir(doc, impresora);

        string recibido = Recibido(impresora);
        string guion = new string('-', 32);
        string[] enOrden =
        {
            "C.U.I.T : 30-71234567-8\nAv. Siempre Viva 742 Cordoba\nIVA Responsable Inscripto\nWeb: www.tienda.com.ar\n" + guion + "\n",
            ESC + "E\x01\n            ORIGINAL\n" + ESC + "E\0\n" + guion + "\n",
            "Factura B(006)\nNro. 0003 - 00001234\nFecha: 13/12/2026\n",
            "ITEM                            \nCANT |IVA                |PRECIO\n" + guion + "\n",
            "Remera              2     150,50\n" + guion + "\n",
            "Descuento: " + new string(' ', 14) + "$ 12,50\n",
            "TOTAL                   1.234,50\n" + guion + "\n",
            "Consulte \nhttps://servicios1.afip.gob.ar/clavefiscal/qr/verif.aspx \npara validar\n" + guion + "\n",
            "CAE: 74123456789012\nVto CAE: 23/12/2026\n" + ESC + "@",
            "REFERENCIA DEL COMPROBANTE\n" + ESC + "@",
            "Regimen de transparencia fiscal \nal consumidor(ley 27.743)\nIVA contenido" + new string(' ', 12) + "$ 52,23\n" + guion + "\n",
            "Cambios dentro de los 30 dias\n \n \n \n \n" + Corte,
        };
        int desde = 0;
        // Each part is searched from the end of the previous match. Any bytes, such as images, may
        // lie between parts, but the parts must appear in this order.
        foreach (string parte in enOrden)
        {
            int en = recibido.IndexOf(parte, desde, StringComparison.Ordinal);
            Assert.True(en >= 0, "Falta, o fuera de orden: " + parte);
            desde = en + parte.Length;
        }
        Assert.EndsWith(Corte, recibido);
        // The Email flag is on, but `mail` is empty, and no "Mail:" line is expected.
        Assert.DoesNotContain("Mail:", recibido);

        // Tras "Vto CAE:" van el QR y el logo; después, el QR del PDF.
        string bloqueCae = recibido.Substring(recibido.IndexOf("Vto CAE:"));
        // The slice runs from "Vto CAE:" to the next dash line, so it counts only the images that
        // directly follow the CAE.
        Assert.Equal(2, Imagenes(bloqueCae.Substring(0, bloqueCae.IndexOf(guion))));
        Assert.Equal(3, Imagenes(recibido));
    }

    [Fact]
    public void FacturaDefault_SinFiltrosNiDescuentoNiTipoB_OmiteLasSecciones()
    {
        Documento doc = NuevoDocumento(false, "Factura A");
        // Only the Email flag is on, and `mail` is empty, so no filtered company line should
        // appear.
        doc.filtrosTicket.mostrarEmail = true;

        string impresora = NuevaImpresora();
        new FacturaDefault().imprimir(doc, impresora);
        string recibido = Recibido(impresora);

        // With the filters off, the output is expected to begin with a dash line and then bold
        // text, skipping the company and "ORIGINAL" blocks.
        Assert.StartsWith(new string('-', 32) + "\n" + ESC + "E\x01\n" + new string(' ', 15) + "X\n", recibido);
        // "Regimen" is expected to be absent for "Factura A", even though `mostrarLey27743` is
        // still true.
        foreach (string ausente in new[] { "C.U.I.T", "Mail:", "Factura A", "Nro.", "Fecha:", "Descuento", "CAE", "REFERENCIA", "Regimen", "Cambios" })
        {
            Assert.DoesNotContain(ausente, recibido);
        }
        // With the CAE, PDF and footer filters off, no raster image header should appear at all.
        Assert.Equal(0, Imagenes(recibido));
        Assert.Contains("TOTAL", recibido);
    }

    [Fact]
    public void TicketCambio_ImprimeCantidadYDescripcionSinImportes()
    {
        Documento doc = NuevoDocumento(true, "Factura B");
        doc.descuento = "12,50";
        // Using the long legend as the observation checks that TicketCambio word-wraps it the same
        // way FacturaDefault wraps `leyendaDocumento`.
        doc.observacionDocumento = Leyenda;
        string impresora = NuevaImpresora();

        new TicketCambio().imprimir(doc, impresora);

        byte[] bytes = File.ReadAllBytes(impresora);
        string recibido = Recibido(impresora);
        Assert.Contains("    TICKET DE CAMBIO\n", recibido);
        Assert.Contains("Factura B(006)\nNro. 0003 - 00001234\nFecha: 13/12/2026\n", recibido);
        // The exchange ticket lists each item as quantity, dash, description, under its own
        // header.
        Assert.Contains("CANT - ITEM\n" + new string('-', 32) + "\n2 - Remera\n", recibido);
        Assert.Contains(" \n \nConsulte \nhttps://servicios1.afip.gob.ar/clavefiscal/qr/verif.aspx \npara validar\n", recibido);
        foreach (string ausente in new[] { "150,50", "TOTAL", "Descuento", "CAE", "Regimen" })
        {
            Assert.DoesNotContain(ausente, recibido);
        }
        // The notice contains the characters \xA0 and \xA2, which must reach the printer as those
        // single bytes.
        int aviso = recibido.IndexOf("Documento no v\xA0lido c\xA2mo factura\n");
        Assert.True(aviso > 0, "Falta el aviso");
        // This assumes one byte per character, so the string index equals the byte index.
        // "Documento no v" is 14 characters, putting \xA0 at offset 14 and \xA2 at offset 14 + 1 +
        // 6 = 21.
        Assert.Equal(0xA0, bytes[aviso + 14]);
        Assert.Equal(0xA2, bytes[aviso + 21]);
        Assert.EndsWith(Corte, recibido);
    }

    [Fact]
    public void CrearTicket_ArmaTextoLibreYLoEnviaConElCorte()
    {
        string recibido = Imprimir(t =>
        {
            t.TextoIzquierda(CrearTicket.NegritaON() + "MI TIENDA" + CrearTicket.NegritaOFF());
            t.TextoDerecha("TOTAL");
            t.TextoCentro("ORIGINAL");
            t.lineasIgual();
            t.EncabezadoVenta();
            t.AgregaArticulo("Cafe", 3, 150.50m);
            t.AgregarTotales("TOTAL", 1234.5m);
            // `completarEspacios(7, 6)` fills the 32-column line between a 7-character label and a
            // 6-character amount, which takes 19 spaces.
            t.TextoIzquierda("Vuelto:" + t.completarEspacios(7, 6) + "$ 5,00");
        });

        string guion = new string('-', 32);
        // Right alignment pads "TOTAL" with 27 spaces (32 − 5). Centering pads "ORIGINAL" with (32
        // − 8) / 2 = 12 spaces. Totals use a thousands dot and a decimal comma.
        Assert.Equal(
            ESC + "E\x01MI TIENDA" + ESC + "E\0\n" +
            new string(' ', 27) + "TOTAL\n" +
            new string(' ', 12) + "ORIGINAL\n" +
            new string('=', 32) + "\n" +
            guion + "\nITEM                            \nCANT |IVA                |PRECIO\n" + guion + "\n" +
            "Cafe                3     150,50\n" +
            "TOTAL                   1.234,50\n" +
            "Vuelto:                   $ 5,00\n" +
            Corte,
            recibido);
    }

    [Fact]
    public void CrearTicket_CortaLineasLargas()
    {
        // 70 characters split into 32-character lines: 32 a's, 32 b's and a 6-character remainder.
        string texto70 = new string('a', 32) + new string('b', 32) + "cccccc";
        string texto64 = new string('a', 32) + new string('b', 32);
        string recibido = Imprimir(t =>
        {
            t.TextoIzquierda(texto70);
            t.TextoIzquierda(texto64);
            // Only the last piece gets aligned. A right-aligned piece gets 26 spaces (32 − 6), and
            // a centered one gets 13 ((32 − 6) / 2).
            t.TextoDerecha(texto70);
            t.TextoCentro(texto70);
            // `TextoIzquierdaSinCorte` breaks between words and keeps the space before each break.
            // A single word longer than 32 characters, such as the URL, stays whole on its own
            // line.
            t.TextoIzquierdaSinCorte("Gracias por su compra, vuelva pronto a nuestro local de la esquina");
            t.TextoIzquierdaSinCorte(Leyenda);
            t.TextoIzquierdaSinCorte("Ver https://servicios1.afip.gob.ar/clavefiscal/qr/verif.aspx");
            // A label too long for the line is expected to be cut to 29 characters, with the
            // amount following directly.
            t.AgregarTotales("Total de la compra con tarjeta de credito", 10m);
        });

        string a = new string('a', 32), b = new string('b', 32);
        Assert.Equal(
            a + "\n" + b + "\ncccccc\n" +
            a + "\n" + b + "\n" +
            a + "\n" + b + "\n" + new string(' ', 26) + "cccccc\n" +
            a + "\n" + b + "\n" + new string(' ', 13) + "cccccc\n" +
            "Gracias por su compra, vuelva \npronto a nuestro local de la \nesquina\n" +
            "Consulte \nhttps://servicios1.afip.gob.ar/clavefiscal/qr/verif.aspx \npara validar\n" +
            "Ver \nhttps://servicios1.afip.gob.ar/clavefiscal/qr/verif.aspx\n" +
            "Total de la compra con tarjet10,00\n" +
            Corte,
            recibido);
    }

    [Fact]
    public void AgregaArticulo_RespetaSusColumnas()
    {
        string recibido = Imprimir(t => t.AgregaArticulo("Remera algodon manga larga talle XL", 12, 1500.75m));
        // The description is cut into 14-character pieces. Only the first piece shares the line
        // with the quantity and price columns.
        Assert.Equal("Remera algodon     12    1500,75\n manga larga t\nalle XL\n" + Corte, recibido);

        // Eight quantity digits, or a price with nine integer digits, is expected to throw. The
        // next line shows that seven and eight digits fit.
        Assert.Throws<Exception>(() => new CrearTicket().AgregaArticulo("Cafe", 12345678, 1m));
        Assert.Throws<Exception>(() => new CrearTicket().AgregaArticulo("Cafe", 1, 123456789.50m));
        new CrearTicket().AgregaArticulo("Cafe", 1234567, 12345678.50m);
    }

    [Fact]
    public void Utils_CodificaTodosLosDigitos()
    {
        // Con el verificador: "1234" + "2" queda impar y se completa con un 0; "12345" + "7" ya es par.
        Assert.Equal("1GZ", Utils.StrToI2of5("1234"));
        Assert.Equal("<R\u00C7", Utils.StrToI2of5("12345"));
        // The barcode text is the digits plus the check digit, left-padded with a zero when the
        // length is odd.
        Assert.Equal("012342", Utils.StrToBarCode("1234"));
        Assert.Equal("123457", Utils.StrToBarCode("12345"));
    }

    [Fact]
    public void AbreCajon_SaleConLaSiguienteImpresion()
    {
        string recibido = Imprimir(t =>
        {
            // The drawer command is held until the next ImprimirTicket and goes out at the very
            // start of that job, before the text.
            t.AbreCajon();
            t.TextoIzquierda("Venta");
        });

        Assert.StartsWith(ESC + "p\0\x0F", recibido);
        Assert.EndsWith("\nVenta\n" + Corte, recibido);
    }

    [Fact]
    public void Imagenes_LlegaLaTramaSinCambios()
    {
        string archivo = Path.Combine(Path.GetTempPath(), "media.png");
        // The test builds a 600 × 96 image whose left half is black and right half is white.
        using (Bitmap imagen = new Bitmap(600, 96))
        {
            using (Graphics g = Graphics.FromImage(imagen))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Black, 0, 0, 300, 96);
            }
            imagen.Save(archivo, System.Drawing.Imaging.ImageFormat.Png);
        }
        BitmapData datos = CrearTicket.GetBitmapData(archivo);
        Assert.Equal(300, datos.Width);
        // The loaded bitmap is half the file's size in each direction: 600 × 96 becomes 300 × 48.
        Assert.Equal(48, datos.Height);

        string impresora = NuevaImpresora();
        new CrearTicket().ImprimirTicket1(impresora, CrearTicket.GetImagen(archivo));

        List<byte> esperado = new List<byte> { 0x1B, 0x40, 0x1B, 0x33, 24 };
        for (int banda = 0; banda < 2; banda++)
        {
            // Each band declares its width as 0x2C + 0x01 × 256 = 300 columns.
            esperado.AddRange(new byte[] { 0x1B, 0x2A, 33, 0x2C, 0x01 });
            // Each band has 3 bytes per column. The 150 black columns give 450 bytes of 0xFF, and
            // the 150 white ones give 450 bytes of 0x00. Two bands of 24 rows cover the 48-row
            // height.
            esperado.AddRange(Enumerable.Repeat((byte)0xFF, 150 * 3));
            esperado.AddRange(Enumerable.Repeat((byte)0x00, 150 * 3));
            esperado.Add(0x0A);
        }
        // After the last band the line spacing goes back to 30.
        esperado.AddRange(new byte[] { 0x1B, 0x33, 30 });
        Assert.Equal(esperado.ToArray(), File.ReadAllBytes(impresora));
        // A path that does not exist yields null instead of an exception.
        Assert.Null(CrearTicket.GetImagen(archivo + ".no"));

        // `QR` goes through the same raster path, so its output starts with the image header and a
        // 300-column band.
        string qr = Imprimir(t => t.QR("https://www.afip.gob.ar/fe/qr/?p=e30="));
        Assert.StartsWith(ESC + "@" + ESC + "3\x18" + ESC + "*!\x2C\x01", qr);
        Assert.Contains("\xFF", qr);
    }

    [Fact]
    public void ImprimirTicket1_EnviaLosBytesTalCual()
    {
        // Every byte value from 0 to 255 is checked, including those that a text encoding could
        // alter.
        byte[] todos = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
        string impresora = NuevaImpresora();

        new CrearTicket().ImprimirTicket1(impresora, todos);

        // `ImprimirTicket1` takes bytes directly, with no encoding step, so the file must match
        // exactly.
        Assert.Equal(todos, File.ReadAllBytes(impresora));
    }
}
