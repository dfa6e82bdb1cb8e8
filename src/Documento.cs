/*
 * Plain data holders passed to the ticket designs. Documento gathers the company, currency, line
 * items, display filters and voucher fields. Most strings start as empty text rather than null,
 * and the nested objects are created up front, so a caller only sets what it needs.
 */
using System.Collections.Generic;

namespace ImpresoraTickets
{
    /// <summary>
    /// Datos del comprobante que llenan los diseños de ticket (FacturaDefault, TicketCambio).
    /// </summary>
    public class Documento
    {
        /// <summary>
        /// Each Documento gets its own FiltrosTicket, and every flag starts false.
        /// </summary>
        public FiltrosTicket filtrosTicket = new FiltrosTicket();
        public Empresa empresa = new Empresa();
        public Moneda moneda = new Moneda();
        public List<Detalles> detalles = new List<Detalles>();
        /// <summary>
        /// This is the only reference field with no initializer, so it stays null unless the caller
        /// assigns a dictionary.
        /// </summary>
        public Dictionary<string, string> ley27743;
        /// <summary>
        /// Amounts shown as text use a decimal comma, as in "0,00". `total` is a decimal instead.
        /// </summary>
        public string descuento = "0,00";
        public string leyendaDocumento = "";
        public string observacionDocumento = "";
        public string cae = "";
        public string vencimientoCae = "";
        public string qr = "";
        public string linkDescargaQR = "";
        public string tipo = "";
        public string tipoCodigo = "";
        public string puntoVenta = "";
        public string numeroComprobante = "";
        public string fecha = "";
        public decimal total;
    }

    /// <summary>
    /// Qué partes del ticket se imprimen.
    /// </summary>
    public class FiltrosTicket
    {
        /// <summary>
        /// All the flags default to false, so a new Documento shows none of these optional parts
        /// until they are set.
        /// </summary>
        public bool mostrarCUIT;
        public bool mostrarDireccion;
        public bool mostrarCondicionIVA;
        public bool mostrarEmail;
        public bool mostrarWeb;
        public bool mostrarOriginal;
        public bool mostrarTipoFactura;
        public bool mostrarNumeroComprobante;
        public bool mostrarFecha;
        public bool mostrarCAE;
        public bool mostrarComprobantePDF;
        public bool mostrarLey27743;
        public bool mostrarInformacionAlPie;
    }

    /// <summary>
    /// Company fields start as empty strings, so any field left unset is empty text.
    /// </summary>
    public class Empresa
    {
        public string cuit = "";
        public string direccion = "";
        public string provincia = "";
        public string condicionIva = "";
        public string mail = "";
        public string web = "";
    }

    public class Moneda
    {
        public string descripcionCorta = "";
    }

    public class Detalles
    {
        public int cantidad;
        /// <summary>
        /// A new Detalles already holds an Articulo, so `articulo.descripcion` reads as empty text
        /// rather than throwing.
        /// </summary>
        public Articulo articulo = new Articulo();
        public decimal precio;
    }

    public class Articulo
    {
        public string descripcion = "";
    }
}
