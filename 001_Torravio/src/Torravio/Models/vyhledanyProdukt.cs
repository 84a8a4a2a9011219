/*
 * Holds a string, three integer references and a flag; it has no behaviour.
 */
namespace Torravio.Models
{
    public class vyhledanyProdukt
    {
        public string kod { get; set; }
        public int produktOid { get; set; }
        public int serieOid { get; set; }
        public int baleniOid { get; set; }
        public bool jeViceKodu { get; set; }
    }
}
