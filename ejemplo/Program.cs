/*
 * Fills a single Documento with sample invoice data, turns on every display filter and prints it
 * twice on the printer named by the only argument. The first print uses the FacturaDefault design
 * and the second uses TicketCambio. Each `imprimir` call builds its own CrearTicket and sends it
 * separately, so the printer receives two jobs in that order.
 */
using System;
using System.Collections.Generic;
using ImpresoraTickets;

namespace Ejemplo
{
    /// <summary>
    /// Imprime una factura y su ticket de cambio en la impresora que se nombra al llamarlo.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // Any count other than one, whether no arguments or extra ones, prints the usage line
            // and exits without building or printing anything.
            if (args.Length != 1)
            {
                Console.WriteLine("Uso: ejemplo.exe <impresora>");
                return;
            }
            Documento documento = new Documento();
            // `filtros` refers to the same FiltrosTicket object the document holds, so the
            // assignments below change what both designs print.
            FiltrosTicket filtros = documento.filtrosTicket;
            filtros.mostrarCUIT = filtros.mostrarDireccion = filtros.mostrarCondicionIVA = true;
            filtros.mostrarEmail = filtros.mostrarWeb = filtros.mostrarOriginal = true;
            filtros.mostrarTipoFactura = filtros.mostrarNumeroComprobante = filtros.mostrarFecha = true;
            filtros.mostrarCAE = filtros.mostrarComprobantePDF = filtros.mostrarLey27743 = true;
            filtros.mostrarInformacionAlPie = true;
            documento.empresa.cuit = "30-71234567-8";
            documento.empresa.direccion = "Av. Colon 1234";
            documento.empresa.provincia = "Cordoba";
            documento.empresa.condicionIva = "IVA Responsable Inscripto";
            documento.empresa.mail = "ventas@tienda.com.ar";
            documento.empresa.web = "www.tienda.com.ar";
            documento.moneda.descripcionCorta = "$";
            // Each line is one Detalles entry with quantity, unit price and a description that is
            // set inline. The list order is the order in which the items are printed.
            documento.detalles.Add(new Detalles { cantidad = 2, precio = 1500.50m, articulo = new Articulo { descripcion = "Remera algodon" } });
            documento.detalles.Add(new Detalles { cantidad = 1, precio = 8990m, articulo = new Articulo { descripcion = "Pantalon jean azul talle 42" } });
            // The discount is kept as preformatted text with a decimal comma. Nothing here derives
            // it from the items.
            documento.descuento = "500,00";
            // The total is set by hand and not computed from `detalles`. It matches them: 2 ×
            // 1500.50 + 8990 − 500 = 11491.
            documento.total = 11491m;
            documento.tipo = "Factura B";
            documento.tipoCodigo = "006";
            documento.puntoVenta = "0003";
            documento.numeroComprobante = "00001234";
            documento.fecha = DateTime.Now.ToString("dd/MM/yyyy");
            documento.cae = "74123456789012";
            // The CAE expiry is today plus ten days, in the same dd/MM/yyyy format as `fecha`.
            documento.vencimientoCae = DateTime.Now.AddDays(10).ToString("dd/MM/yyyy");
            documento.qr = "https://www.afip.gob.ar/fe/qr/?p=e30=";
            documento.linkDescargaQR = "https://www.tienda.com.ar/comprobantes/00001234.pdf";
            documento.ley27743 = new Dictionary<string, string> { { "IVA contenido", "$ 1.994,31" } };
            documento.leyendaDocumento = "Consulte https://servicios1.afip.gob.ar/clavefiscal/qr/verif.aspx para validar";
            documento.observacionDocumento = "Cambios dentro de los 30 dias con este ticket";

            // Both designs read the same Documento, and neither call changes its fields here, so
            // the second ticket shows the same data.
            new FacturaDefault().imprimir(documento, args[0]);
            new TicketCambio().imprimir(documento, args[0]);
            Console.WriteLine("Factura y ticket de cambio enviados a " + args[0]);
        }
    }
}
