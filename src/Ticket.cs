/*
 * Template for the ticket designs. `imprimir` creates one CrearTicket, runs the section methods in
 * a fixed order to append text to it, and sends the result once. Subclasses must supply the
 * abstract sections. They may replace the virtual ones, which give the default body: voucher data,
 * item list and total.
 */
namespace ImpresoraTickets
{
    /// <summary>
    /// Base de los diseños de ticket. imprimir arma el ticket sección por sección y lo envía a la
    /// impresora en un solo trabajo. Las secciones virtuales tienen el cuerpo del ticket
    /// predeterminado.
    /// </summary>
    public abstract class Ticket
    {
        /// <summary>
        /// Every section receives the same Documento and the same CrearTicket, so the order of
        /// calls in `imprimir` is the order of the output.
        /// </summary>
        public abstract void pegarCabecera(Documento lineas, CrearTicket ticket);
        public abstract void pegarAlicuotasIVA(Documento lineas, CrearTicket ticket);
        public abstract void pegarSubtotalEImpuestos(Documento lineas, CrearTicket ticket);
        public abstract void pegarTributos(Documento lineas, CrearTicket ticket);
        public abstract void pegarPie(Documento lineas, CrearTicket ticket, bool esTipoB);

        /// <summary>
        /// Each of the three lines is printed only when its own filter is true, so any subset can
        /// appear.
        /// </summary>
        public virtual void pegarInfoFactura(Documento lineas, CrearTicket ticket)
        {
            if (lineas.filtrosTicket.mostrarTipoFactura)
            {
                // No space is added before the parenthesis, so tipo "Factura B" with code "006"
                // gives "Factura B(006)".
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
        public virtual void pegarEncabezadoVenta(Documento lineas, CrearTicket ticket)
        {
            ticket.EncabezadoVenta();
        }
        public virtual void pegarItemsVenta(Documento lineas, CrearTicket ticket)
        {
            foreach (Detalles item in lineas.detalles)
            {
                ticket.AgregaArticulo(item.articulo.descripcion, item.cantidad, item.precio);
            }
            // The dash line closes the item list even when `detalles` is empty.
            ticket.lineasGuion();
        }
        public virtual void pegarTotal(Documento lineas, CrearTicket ticket)
        {
            ticket.AgregarTotales("TOTAL", lineas.total);
        }

        public void imprimir(Documento lineas, string impresora)
        {
            CrearTicket ticket = new CrearTicket();
            pegarCabecera(lineas, ticket);
            pegarInfoFactura(lineas, ticket);
            pegarEncabezadoVenta(lineas, ticket);
            pegarItemsVenta(lineas, ticket);
            pegarSubtotalEImpuestos(lineas, ticket);
            pegarAlicuotasIVA(lineas, ticket);
            pegarTributos(lineas, ticket);
            pegarTotal(lineas, ticket);
            // `esTipoB` is true only when `tipo` ends in "B". "Factura B" gives true, and "Factura
            // A" or the default "" gives false. A null `tipo` throws here, before anything is
            // sent.
            pegarPie(lineas, ticket, lineas.tipo.EndsWith("B"));
            // Everything appended above goes out as a single print job, after all sections have
            // run.
            ticket.ImprimirTicket(impresora);
        }
    }
}
