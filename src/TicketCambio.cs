/*
 * Shapes an exchange ticket with no prices, overriding Ticket's hooks. It keeps the company header
 * but titles it TICKET DE CAMBIO and shows the invoice type, number and date. Items are listed as
 * quantity and description only. The footer gives a notice that the document is not an invoice,
 * followed by observations. The subtotal, VAT-rate, tributos and total hooks are empty, so no
 * amounts appear.
 */
namespace ImpresoraTickets
{
    public class TicketCambio: Ticket //Si hay algo que modificar en el ticket predeterminado se modifica aqui.
    {
        public override void pegarCabecera(Documento lineas, CrearTicket ticket)
        {
            if (lineas.filtrosTicket.mostrarCUIT)
            {
                ticket.TextoIzquierda("C.U.I.T : " + lineas.empresa.cuit);
            }
            if (lineas.filtrosTicket.mostrarDireccion)
            {
                ticket.TextoIzquierda(lineas.empresa.direccion + " " + lineas.empresa.provincia);
            }
            if (lineas.filtrosTicket.mostrarCondicionIVA)
            {
                ticket.TextoIzquierda(lineas.empresa.condicionIva);
            }
            if (lineas.filtrosTicket.mostrarEmail && lineas.empresa.mail.Length > 0)
            {
                ticket.TextoIzquierda("Mail: " + lineas.empresa.mail);
            }
            if (lineas.filtrosTicket.mostrarWeb && lineas.empresa.web.Length > 0)
            {
                ticket.TextoIzquierda("Web: " + lineas.empresa.web);
            }
            ticket.lineasGuion();
            
            ticket.TextoIzquierda(CrearTicket.NegritaON());
            if (lineas.filtrosTicket.mostrarOriginal)
            {
                ticket.TextoCentro("TICKET DE CAMBIO");
            }
            else
            {
                ticket.TextoCentro("X");
            }
            ticket.TextoIzquierda(CrearTicket.NegritaOFF());
            ticket.lineasGuion();
        }
        public override void pegarInfoFactura(Documento lineas, CrearTicket ticket)
        {
            // Each of the three lines depends only on its own filter.
            if (lineas.filtrosTicket.mostrarTipoFactura)
            {
                ticket.TextoIzquierda(lineas.tipo + "(" + lineas.tipoCodigo + ")");
            }
            if (lineas.filtrosTicket.mostrarNumeroComprobante)
            {
                ticket.TextoIzquierda("Nro. " + lineas.puntoVenta + " - " + lineas.numeroComprobante);
            }
            if (lineas.filtrosTicket.mostrarFecha)
            {
                ticket.TextoIzquierda("Fecha: " + lineas.fecha);
            }
        }
        public override void pegarAlicuotasIVA(Documento lineas, CrearTicket ticket)
        {
        }
        public override void pegarSubtotalEImpuestos(Documento lineas, CrearTicket ticket)
        {
        }
        public override void pegarTributos(Documento lineas, CrearTicket ticket)
        {

        }
        public override void pegarPie(Documento lineas, CrearTicket ticket, bool esTipoB)
        {
            // Printed unconditionally, before the observations. The two accented letters are given
            // as numeric character codes, so replacing them with literal letters changes the codes
            // sent.
            ticket.TextoIzquierda("Documento no v" + (char)160 + "lido c" + (char)162 + "mo factura");
            if (lineas.filtrosTicket.mostrarInformacionAlPie && lineas.observacionDocumento != "")
            {
                ticket.TextoIzquierda(" ");
                ticket.TextoIzquierda(" ");
                ticket.TextoIzquierdaSinCorte(lineas.observacionDocumento);
            }

            ticket.TextoIzquierda(" ");
            ticket.TextoIzquierda(" ");
            ticket.TextoIzquierda(" ");
            ticket.TextoIzquierda(" ");
        }
        public override void pegarEncabezadoVenta(Documento lineas, CrearTicket ticket)
        {
            // The header matches the item lines below, which carry quantity and description but no
            // price columns.
            ticket.lineasGuion();
            ticket.TextoIzquierda("CANT - ITEM");
            ticket.lineasGuion();
        }
        public override void pegarItemsVenta(Documento lineas, CrearTicket ticket)
        {
            // Each item becomes "cantidad - descripcion", hard-wrapped at 32 characters.
            foreach (Detalles item in lineas.detalles)
            {
                ticket.TextoIzquierda(item.cantidad + " - " + item.articulo.descripcion);
            }
            ticket.lineasGuion();
        }

        /// <summary>
        /// Left empty so that no total is printed.
        /// </summary>
        public override void pegarTotal(Documento lineas, CrearTicket ticket)
        {

        }
    }
}
