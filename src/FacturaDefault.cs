/*
 * Shapes the default invoice by overriding Ticket's hooks, writing each section into the shared
 * CrearTicket buffer. The header shows company data chosen by the ticket filters and a bold
 * ORIGINAL or X mark. An optional discount line follows. The footer adds a legend, the CAE with
 * its QR and logo, a download QR, a transparency block for type B documents, and observations. The
 * VAT-rate and tributos hooks are empty, so those sections print nothing.
 */
using System;
using System.Collections.Generic;

namespace ImpresoraTickets
{
    public class FacturaDefault: Ticket //Si hay algo que modificar en el ticket predeterminado se modifica aqui.
    {
        public override void pegarCabecera(Documento lineas, CrearTicket ticket)
        {
            // Each company line goes through TextoIzquierda, so long addresses hard-wrap at 32
            // characters. Mail and web are skipped when empty, and their Length checks need
            // non-null strings.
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
            
            // The bold codes sit on their own lines around the centred mark, so only the mark
            // prints emphasized.
            ticket.TextoIzquierda(CrearTicket.NegritaON());
            if (lineas.filtrosTicket.mostrarOriginal)
            {
                ticket.TextoCentro("ORIGINAL");
            }
            else
            {
                ticket.TextoCentro("X");
            }
            ticket.TextoIzquierda(CrearTicket.NegritaOFF());
            ticket.lineasGuion();
        }
        public override void pegarAlicuotasIVA(Documento lineas, CrearTicket ticket)
        {
        }
        public override void pegarSubtotalEImpuestos(Documento lineas, CrearTicket ticket)
        {
            string espacios = "";
            // The discount is compared as formatted text, so only exactly "0,00" counts as none.
            // completarEspacios pushes the currency and amount to the right edge.
            if(lineas.descuento != "0,00")
            {
                espacios = ticket.completarEspacios("Descuento: ".Length, (lineas.moneda.descripcionCorta + " " + lineas.descuento).Length);
                ticket.TextoIzquierda("Descuento: " + espacios + lineas.moneda.descripcionCorta + " " + lineas.descuento);
            }
        }
        public override void pegarTributos(Documento lineas, CrearTicket ticket)
        {

        }
        public override void pegarPie(Documento lineas, CrearTicket ticket, bool esTipoB)
        {
            if (lineas.leyendaDocumento != "")
            {
                ticket.lineasGuion();
                // The word-wrapping variant keeps the legend's words whole.
                ticket.TextoIzquierdaSinCorte(lineas.leyendaDocumento);
            }
            ticket.lineasGuion();
            // The CAE block needs a non-blank expiry date as well as the filter. It prints the
            // CAE, the expiry date, a QR built from lineas.qr and then the logo.
            if (lineas.filtrosTicket.mostrarCAE && lineas.vencimientoCae.Trim().Length > 0)
            {
                ticket.TextoIzquierda("CAE: " + lineas.cae);
                ticket.TextoIzquierda("Vto CAE: " + lineas.vencimientoCae);
                ticket.QR(lineas.qr);
                ticket.Pie();
                ticket.lineasGuion();
            }
            if (lineas.filtrosTicket.mostrarComprobantePDF)
            {
                ticket.TextoIzquierda("REFERENCIA DEL COMPROBANTE");
                ticket.QR(lineas.linkDescargaQR);
                ticket.lineasGuion();
            }
            // Printed only for type B documents. Each key/value pair takes one line with the value
            // right-aligned, while the heading, longer than 32 characters, hard-wraps.
            if (esTipoB && lineas.filtrosTicket.mostrarLey27743)
            {
                ticket.TextoIzquierda("Regimen de transparencia fiscal al consumidor(ley 27.743)");
                if (lineas.ley27743 != null && lineas.ley27743.Count > 0)
                {
                    string espacios;
                    foreach (KeyValuePair<string, string> vuelta in lineas.ley27743)
                    {
                        espacios = ticket.completarEspacios(vuelta.Key.Length, vuelta.Value.Length);
                        ticket.TextoIzquierda(vuelta.Key + espacios + vuelta.Value);
                    }
                }
                ticket.lineasGuion();
            }
            if (lineas.filtrosTicket.mostrarInformacionAlPie && lineas.observacionDocumento != "")
            {
                ticket.TextoIzquierdaSinCorte(lineas.observacionDocumento);
            }
            // Four blank lines leave space at the end of the content, before the cut commands that
            // ImprimirTicket appends.
            ticket.TextoIzquierda(" ");
            ticket.TextoIzquierda(" ");
            ticket.TextoIzquierda(" ");
            ticket.TextoIzquierda(" ");
        }

    }
}
