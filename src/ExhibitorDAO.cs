/*
 * Builds a fixed, in-memory roster of Exhibitor records and hands it to a listener given at
 * construction, instead of reading from any external store. A caller constructs ExhibitorDAO with
 * an IAsyncDataListener<Exhibitor> and then awaits LoadData. LoadData creates a new list of 341
 * entries with Ids 1 through 341 in order and passes it to the listener's OnDataRetrieved. The
 * listener is the only field declared here and the only state the constructor and LoadData share,
 * so the constructor's argument decides where every load is delivered. Results flow only through
 * that callback: LoadData's Task carries no data and completes once the callback returns or
 * throws.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Norvezo
{
    /// <summary>
    /// Derives from BaseDAO, whose parameterless constructor runs implicitly before the constructor
    /// below. All behaviour in this class lives in the listener field and LoadData.
    /// </summary>
    public class ExhibitorDAO : BaseDAO
    {
        /// <summary>
        /// Receiver for every list LoadData produces. The constructor sets it once and nothing in
        /// this class reassigns it, so one instance reports to the same listener on every call.
        /// </summary>
        private IAsyncDataListener<Exhibitor> _listener;

        /// <summary>
        /// No null check is made on listener. A null argument is accepted here and only surfaces
        /// later, when LoadData dereferences the field; the resulting NullReferenceException is
        /// then stored in LoadData's returned Task rather than thrown from this constructor.
        /// </summary>
        public ExhibitorDAO(IAsyncDataListener<Exhibitor> listener)
        {
            // Keeps the caller's listener reference as-is. Whatever that object does with the
            // lists it receives, including across several LoadData calls, is up to it.
            _listener = listener;
        }

        /// <summary>
        /// Although declared async, the body contains no await, so it runs synchronously on the
        /// caller's thread. By the time the Task is returned, the list is fully built and
        /// OnDataRetrieved has already returned. Any exception, including one thrown inside the
        /// listener, is captured into that Task and rethrown only when the Task is awaited or its
        /// result observed. A caller that discards the Task therefore never sees the failure, and
        /// awaiting it adds no real asynchrony or thread switch.
        /// </summary>
        public async Task LoadData()
        {
            // A fresh list is created on each call, so two calls deliver two independent lists
            // holding distinct Exhibitor objects, with nothing cached between them. It starts at
            // the default capacity and grows by doubling (4, 8, 16, 32, 64, 128, 256, then 512)
            // across the 341 adds below, ending with Count 341 and Capacity 512.
            List<Exhibitor> list = new List<Exhibitor>();
      // Entries are added in ascending Id order with no gaps, so for every element list[i].Id
      // equals i + 1. For example, Id 60 sits at index 59 and the last entry, Id 341, sits at
      // index 340. Code that looks an entry up as list[Id - 1] depends on this order, so inserting
      // or removing an entry in the middle shifts every later index.
      list.Add(new Exhibitor { Id = 1 , Name = "" });
      // Many entries, like this one, carry an empty Name yet still occupy their Id slot as real
      // list elements. They count towards the 341 entries, so a receiver that wants only named
      // entries must filter them out itself.
      list.Add(new Exhibitor { Id = 2 , Name = "" });
      // Names are not unique. This Name reappears at Id 193, and the same kind of repeat occurs at
      // Ids 99 and 321, 259 and 279, 322 and 331, and 323 and 340. Only Id tells such entries
      // apart. A Dictionary keyed on Name would throw on the second Add, or keep only the later
      // entry when filled through the indexer.
      list.Add(new Exhibitor { Id = 3 , Name = "REI DO MATE" });
      list.Add(new Exhibitor { Id = 4 , Name = "" });
      list.Add(new Exhibitor { Id = 5 , Name = "" });
      list.Add(new Exhibitor { Id = 6 , Name = "" });
      list.Add(new Exhibitor { Id = 7 , Name = "" });
      list.Add(new Exhibitor { Id = 8 , Name = "" });
      list.Add(new Exhibitor { Id = 9 , Name = "" });
      list.Add(new Exhibitor { Id = 10 , Name = "" });
      list.Add(new Exhibitor { Id = 11 , Name = "" });
      list.Add(new Exhibitor { Id = 12 , Name = "" });
      list.Add(new Exhibitor { Id = 13 , Name = "" });
      list.Add(new Exhibitor { Id = 14 , Name = "" });
      list.Add(new Exhibitor { Id = 15 , Name = "" });
      list.Add(new Exhibitor { Id = 16 , Name = "" });
      list.Add(new Exhibitor { Id = 17 , Name = "" });
      list.Add(new Exhibitor { Id = 18 , Name = "" });
      list.Add(new Exhibitor { Id = 19 , Name = "" });
      list.Add(new Exhibitor { Id = 20 , Name = "" });
      list.Add(new Exhibitor { Id = 21 , Name = "" });
      list.Add(new Exhibitor { Id = 22 , Name = "" });
      list.Add(new Exhibitor { Id = 23 , Name = "" });
      list.Add(new Exhibitor { Id = 24 , Name = "" });
      list.Add(new Exhibitor { Id = 25 , Name = "" });
      list.Add(new Exhibitor { Id = 26 , Name = "" });
      list.Add(new Exhibitor { Id = 27 , Name = "" });
      list.Add(new Exhibitor { Id = 28 , Name = "" });
      list.Add(new Exhibitor { Id = 29 , Name = "" });
      list.Add(new Exhibitor { Id = 30 , Name = "" });
      list.Add(new Exhibitor { Id = 31 , Name = "" });
      list.Add(new Exhibitor { Id = 32 , Name = "" });
      list.Add(new Exhibitor { Id = 33 , Name = "RENABIAN" });
      list.Add(new Exhibitor { Id = 34 , Name = "" });
      list.Add(new Exhibitor { Id = 35 , Name = "PROLINK" });
      list.Add(new Exhibitor { Id = 36 , Name = "" });
      list.Add(new Exhibitor { Id = 37 , Name = "" });
      list.Add(new Exhibitor { Id = 38 , Name = "" });
      list.Add(new Exhibitor { Id = 39 , Name = "" });
      list.Add(new Exhibitor { Id = 40 , Name = "" });
      list.Add(new Exhibitor { Id = 41 , Name = "" });
      list.Add(new Exhibitor { Id = 42 , Name = "" });
      list.Add(new Exhibitor { Id = 43 , Name = "TO FRANCHISE" });
      list.Add(new Exhibitor { Id = 44 , Name = "" });
      list.Add(new Exhibitor { Id = 45 , Name = "" });
      list.Add(new Exhibitor { Id = 46 , Name = "" });
      list.Add(new Exhibitor { Id = 47 , Name = "" });
      list.Add(new Exhibitor { Id = 48 , Name = "" });
      list.Add(new Exhibitor { Id = 49 , Name = "" });
      list.Add(new Exhibitor { Id = 50 , Name = "" });
      list.Add(new Exhibitor { Id = 51 , Name = "" });
      list.Add(new Exhibitor { Id = 52 , Name = "" });
      list.Add(new Exhibitor { Id = 53 , Name = "" });
      list.Add(new Exhibitor { Id = 54 , Name = "" });
      list.Add(new Exhibitor { Id = 55 , Name = "" });
      list.Add(new Exhibitor { Id = 56 , Name = "" });
      list.Add(new Exhibitor { Id = 57 , Name = "" });
      list.Add(new Exhibitor { Id = 58 , Name = "" });
      list.Add(new Exhibitor { Id = 59 , Name = "" });
      list.Add(new Exhibitor { Id = 60 , Name = "TENCO" });
      list.Add(new Exhibitor { Id = 61 , Name = "" });
      list.Add(new Exhibitor { Id = 62 , Name = "ALO PROPAGANDA COMPARTILHADA" });
      list.Add(new Exhibitor { Id = 63 , Name = "SMART MALL TELRIREL" });
      list.Add(new Exhibitor { Id = 64 , Name = "PLATILOG" });
      list.Add(new Exhibitor { Id = 65 , Name = "" });
      list.Add(new Exhibitor { Id = 66 , Name = "REFRICON" });
      list.Add(new Exhibitor { Id = 67 , Name = "" });
      list.Add(new Exhibitor { Id = 68 , Name = "" });
      list.Add(new Exhibitor { Id = 69 , Name = "EFFECTIVE MARKETING" });
      list.Add(new Exhibitor { Id = 70 , Name = "" });
      list.Add(new Exhibitor { Id = 71 , Name = "" });
      list.Add(new Exhibitor { Id = 72 , Name = "IPCORP" });
      list.Add(new Exhibitor { Id = 73 , Name = "" });
      list.Add(new Exhibitor { Id = 74 , Name = "CECONSUD" });
      list.Add(new Exhibitor { Id = 75 , Name = "OWE" });
      list.Add(new Exhibitor { Id = 76 , Name = "" });
      list.Add(new Exhibitor { Id = 77 , Name = "" });
      // Names such as this one contain non-ASCII letters. The source file must keep an encoding
      // the compiler reads correctly; otherwise the strings compiled into Name change, and
      // equality checks against the expected text fail.
      list.Add(new Exhibitor { Id = 78 , Name = "INSTITUTO DO ÓCULOS" });
      list.Add(new Exhibitor { Id = 79 , Name = "A CASA DA BRUXA" });
      list.Add(new Exhibitor { Id = 80 , Name = "MERCEDES" });
      list.Add(new Exhibitor { Id = 81 , Name = "PEGN" });
      list.Add(new Exhibitor { Id = 82 , Name = "RDI" });
      list.Add(new Exhibitor { Id = 83 , Name = "" });
      list.Add(new Exhibitor { Id = 84 , Name = "RT ALVES INFORMATICA" });
      list.Add(new Exhibitor { Id = 85 , Name = "WSITA" });
      list.Add(new Exhibitor { Id = 86 , Name = "" });
      list.Add(new Exhibitor { Id = 87 , Name = "TELRIREL RJ" });
      list.Add(new Exhibitor { Id = 88 , Name = "LAVA E LEVA" });
      list.Add(new Exhibitor { Id = 89 , Name = "" });
      list.Add(new Exhibitor { Id = 90 , Name = "EDITORA ESCALA" });
      list.Add(new Exhibitor { Id = 91 , Name = "EDITORA 3" });
      list.Add(new Exhibitor { Id = 92 , Name = "" });
      list.Add(new Exhibitor { Id = 93 , Name = "" });
      list.Add(new Exhibitor { Id = 94 , Name = "" });
      list.Add(new Exhibitor { Id = 95 , Name = "" });
      list.Add(new Exhibitor { Id = 96 , Name = "" });
      list.Add(new Exhibitor { Id = 97 , Name = "" });
      list.Add(new Exhibitor { Id = 98 , Name = "" });
      list.Add(new Exhibitor { Id = 99 , Name = "PALAVRA DA MARCA" });
      list.Add(new Exhibitor { Id = 100 , Name = "DENTARI" });
      list.Add(new Exhibitor { Id = 101 , Name = "LA CALACA" });
      list.Add(new Exhibitor { Id = 102 , Name = "" });
      list.Add(new Exhibitor { Id = 103 , Name = "THE KIRBY COMPANY" });
      list.Add(new Exhibitor { Id = 104 , Name = "" });
      list.Add(new Exhibitor { Id = 105 , Name = "" });
      list.Add(new Exhibitor { Id = 106 , Name = "" });
      list.Add(new Exhibitor { Id = 107 , Name = "" });
      list.Add(new Exhibitor { Id = 108 , Name = "SHOPPING PATIO DE OLINDA" });
      list.Add(new Exhibitor { Id = 109 , Name = "ICE CREAMY" });
      list.Add(new Exhibitor { Id = 110 , Name = "" });
      list.Add(new Exhibitor { Id = 111 , Name = "" });
      list.Add(new Exhibitor { Id = 112 , Name = "" });
      list.Add(new Exhibitor { Id = 113 , Name = "" });
      list.Add(new Exhibitor { Id = 114 , Name = "" });
      list.Add(new Exhibitor { Id = 115 , Name = "CERS" });
      list.Add(new Exhibitor { Id = 116 , Name = "" });
      // This Name begins with a plus sign, and several others begin with digits (Ids 123, 249,
      // 255, 322 and 331). An ordinal sort by Name puts this entry ahead of those, because '+' is
      // U+002B, while digits start at U+0030 and uppercase letters at U+0041. Empty names sort
      // ahead of every non-empty one.
      list.Add(new Exhibitor { Id = 117 , Name = "+ASFALTO FACIL" });
      list.Add(new Exhibitor { Id = 118 , Name = "" });
      list.Add(new Exhibitor { Id = 119 , Name = "" });
      list.Add(new Exhibitor { Id = 120 , Name = "" });
      list.Add(new Exhibitor { Id = 121 , Name = "" });
      list.Add(new Exhibitor { Id = 122 , Name = "KNN IDIOMAS" });
      list.Add(new Exhibitor { Id = 123 , Name = "3S TECNOLOGIA" });
      list.Add(new Exhibitor { Id = 124 , Name = "SUNGLASS HUT" });
      list.Add(new Exhibitor { Id = 125 , Name = "PEARSON" });
      list.Add(new Exhibitor { Id = 126 , Name = "" });
      list.Add(new Exhibitor { Id = 127 , Name = "" });
      list.Add(new Exhibitor { Id = 128 , Name = "" });
      list.Add(new Exhibitor { Id = 129 , Name = "" });
      list.Add(new Exhibitor { Id = 130 , Name = "SÓBRANCELHAS" });
      list.Add(new Exhibitor { Id = 131 , Name = "NCR COLIBRI" });
      list.Add(new Exhibitor { Id = 132 , Name = "CHEF DA EMPADA" });
      list.Add(new Exhibitor { Id = 133 , Name = "CIELO" });
      list.Add(new Exhibitor { Id = 134 , Name = "FISK" });
      list.Add(new Exhibitor { Id = 135 , Name = "PITICAS" });
      list.Add(new Exhibitor { Id = 136 , Name = "QUIOSQUES PARA SHOPPINGS" });
      list.Add(new Exhibitor { Id = 137 , Name = "YES! CURSO DE IDIOMAS" });
      list.Add(new Exhibitor { Id = 138 , Name = "" });
      list.Add(new Exhibitor { Id = 139 , Name = "" });
      list.Add(new Exhibitor { Id = 140 , Name = "BANCO DO BRASIL" });
      list.Add(new Exhibitor { Id = 141 , Name = "NEXTEL" });
      list.Add(new Exhibitor { Id = 142 , Name = "PINTURA A JATO" });
      list.Add(new Exhibitor { Id = 143 , Name = "" });
      list.Add(new Exhibitor { Id = 144 , Name = "SEBRAE SP" });
      list.Add(new Exhibitor { Id = 145 , Name = "ZAIOM" });
      list.Add(new Exhibitor { Id = 146 , Name = "" });
      list.Add(new Exhibitor { Id = 147 , Name = "DMC" });
      list.Add(new Exhibitor { Id = 148 , Name = "LETTER" });
      list.Add(new Exhibitor { Id = 149 , Name = "MEGAMATTE" });
      list.Add(new Exhibitor { Id = 150 , Name = "ACQIO FRANCHISING" });
      list.Add(new Exhibitor { Id = 151 , Name = "" });
      list.Add(new Exhibitor { Id = 152 , Name = "EMPORIO DO AÇO" });
      list.Add(new Exhibitor { Id = 153 , Name = "PREPARA CURSOS" });
      list.Add(new Exhibitor { Id = 154 , Name = "DELTA EXPRESSO" });
      list.Add(new Exhibitor { Id = 155 , Name = "" });
      list.Add(new Exhibitor { Id = 156 , Name = "JANI KING DO BRASIL" });
      list.Add(new Exhibitor { Id = 157 , Name = "BROWBAR" });
      list.Add(new Exhibitor { Id = 158 , Name = "DRY CLEAN USA" });
      list.Add(new Exhibitor { Id = 159 , Name = "TV TELRIREL" });
      list.Add(new Exhibitor { Id = 160 , Name = "TELRIREL" });
      list.Add(new Exhibitor { Id = 161 , Name = "INFORMA" });
      list.Add(new Exhibitor { Id = 162 , Name = "" });
      list.Add(new Exhibitor { Id = 163 , Name = "PUBLICAÇÕES" });
      list.Add(new Exhibitor { Id = 164 , Name = "SORVETES ROCHINHA" });
      list.Add(new Exhibitor { Id = 165 , Name = "NÃO + PÊLO" });
      list.Add(new Exhibitor { Id = 166 , Name = "" });
      list.Add(new Exhibitor { Id = 167 , Name = "GLOBAL FRANCHISE" });
      list.Add(new Exhibitor { Id = 168 , Name = "BASTOCKLER" });
      list.Add(new Exhibitor { Id = 169 , Name = "JOHNNY ROCKETS" });
      list.Add(new Exhibitor { Id = 170 , Name = "LA COXINHA" });
      list.Add(new Exhibitor { Id = 171 , Name = "CHIQUINHO SORVETES" });
      list.Add(new Exhibitor { Id = 172 , Name = "CIA DA EMPADA" });
      list.Add(new Exhibitor { Id = 173 , Name = "GIRAFFAS" });
      list.Add(new Exhibitor { Id = 174 , Name = "MERCADÃO DOS ÓCULOS" });
      list.Add(new Exhibitor { Id = 175 , Name = "ACQUA AROMA" });
      list.Add(new Exhibitor { Id = 176 , Name = "GRILETTO MONTANA JIN JIN MY SANDWICH" });
      // Names can hold apostrophes, ampersands, percent signs and plus signs, as here and at Ids
      // 209, 257, 275 and 303. Any code that places Name into SQL text, a URL or a file path has
      // to quote or escape it.
      list.Add(new Exhibitor { Id = 177 , Name = "HABIB'S" });
      list.Add(new Exhibitor { Id = 178 , Name = "BOB'S" });
      list.Add(new Exhibitor { Id = 179 , Name = "INFRAERO" });
      list.Add(new Exhibitor { Id = 180 , Name = "SEGURALTA" });
      list.Add(new Exhibitor { Id = 181 , Name = "MINDS" });
      list.Add(new Exhibitor { Id = 182 , Name = "SMZTO" });
      list.Add(new Exhibitor { Id = 183 , Name = "GRUPO ORNATUS" });
      list.Add(new Exhibitor { Id = 184 , Name = "IMAGINARIUM" });
      list.Add(new Exhibitor { Id = 185 , Name = "DEVASSA" });
      list.Add(new Exhibitor { Id = 186 , Name = "CAN" });
      list.Add(new Exhibitor { Id = 187 , Name = "SPOLETO" });
      list.Add(new Exhibitor { Id = 188 , Name = "NYS COLLECTION" });
      list.Add(new Exhibitor { Id = 189 , Name = "PUKET" });
      list.Add(new Exhibitor { Id = 190 , Name = "MR. MIX SHAKES" });
      list.Add(new Exhibitor { Id = 191 , Name = "SUBWAY" });
      list.Add(new Exhibitor { Id = 192 , Name = "GRUPO BONAPARTE" });
      list.Add(new Exhibitor { Id = 193 , Name = "REI DO MATE" });
      list.Add(new Exhibitor { Id = 194 , Name = "MR CAT" });
      list.Add(new Exhibitor { Id = 195 , Name = "OUTLET LINGERIE" });
      list.Add(new Exhibitor { Id = 196 , Name = "SANTANDER" });
      list.Add(new Exhibitor { Id = 197 , Name = "ZIP LUBE REP. COSAN" });
      list.Add(new Exhibitor { Id = 198 , Name = "ANJOS COLCHÕES" });
      list.Add(new Exhibitor { Id = 199 , Name = "COLCHÕES ORTHOCRIN" });
      list.Add(new Exhibitor { Id = 200 , Name = "SODIÊ DOCES" });
      list.Add(new Exhibitor { Id = 201 , Name = "BITTENCOURT CONSULTORIA" });
      list.Add(new Exhibitor { Id = 202 , Name = "VALISIERE" });
      list.Add(new Exhibitor { Id = 203 , Name = "AREZZO E CO. ANA CAPRI" });
      list.Add(new Exhibitor { Id = 204 , Name = "PELO ZERO DEPILAÇÃO" });
      list.Add(new Exhibitor { Id = 205 , Name = "UVLINE" });
      list.Add(new Exhibitor { Id = 206 , Name = "LINX" });
      list.Add(new Exhibitor { Id = 207 , Name = "FRANCHISE STORE" });
      list.Add(new Exhibitor { Id = 208 , Name = "THE BODY SHOP" });
      list.Add(new Exhibitor { Id = 209 , Name = "L'OCCITANE" });
      list.Add(new Exhibitor { Id = 210 , Name = "PETLAND" });
      list.Add(new Exhibitor { Id = 211 , Name = "FINI GULOSEIMAS" });
      list.Add(new Exhibitor { Id = 212 , Name = "ANTILHAS EMBALAGENS" });
      list.Add(new Exhibitor { Id = 213 , Name = "HOPE" });
      list.Add(new Exhibitor { Id = 214 , Name = "ASTRAL SAÚDE AMBIENTAL" });
      list.Add(new Exhibitor { Id = 215 , Name = "GRANDVISION BY FOTÓTICA" });
      list.Add(new Exhibitor { Id = 216 , Name = "BRADESCO" });
      list.Add(new Exhibitor { Id = 217 , Name = "CAPODARTE DUMOND" });
      list.Add(new Exhibitor { Id = 218 , Name = "SOBRANCELHAS DESIGN" });
      list.Add(new Exhibitor { Id = 219 , Name = "MARISOL" });
      list.Add(new Exhibitor { Id = 220 , Name = "SAVOY" });
      list.Add(new Exhibitor { Id = 221 , Name = "RONALDO ACADEMY" });
      list.Add(new Exhibitor { Id = 222 , Name = "MUNDO VERDE" });
      list.Add(new Exhibitor { Id = 223 , Name = "USAFLEX" });
      list.Add(new Exhibitor { Id = 224 , Name = "SUPER ESTÁGIOS" });
      list.Add(new Exhibitor { Id = 225 , Name = "PASTELARIA FUJIYAMA" });
      list.Add(new Exhibitor { Id = 226 , Name = "GRUPO A FEET" });
      list.Add(new Exhibitor { Id = 227 , Name = "TIP TOP" });
      list.Add(new Exhibitor { Id = 228 , Name = "OUTER.SHOES" });
      list.Add(new Exhibitor { Id = 229 , Name = "STUDIO FISCAL" });
      list.Add(new Exhibitor { Id = 230 , Name = "KANGOOSHOP" });
      list.Add(new Exhibitor { Id = 231 , Name = "SANTA LOLLA" });
      list.Add(new Exhibitor { Id = 232 , Name = "HAVANNA" });
      list.Add(new Exhibitor { Id = 233 , Name = "COMPANHIA DO CHURRASCO" });
      list.Add(new Exhibitor { Id = 234 , Name = "LIMPIDUS" });
      list.Add(new Exhibitor { Id = 235 , Name = "DELIVERY MUCH" });
      list.Add(new Exhibitor { Id = 236 , Name = "MOLDURA MINUTO" });
      list.Add(new Exhibitor { Id = 237 , Name = "SESTINI" });
      list.Add(new Exhibitor { Id = 238 , Name = "SORRIDENTS" });
      list.Add(new Exhibitor { Id = 239 , Name = "IGUI" });
      list.Add(new Exhibitor { Id = 240 , Name = "ATITUDE POINT" });
      list.Add(new Exhibitor { Id = 241 , Name = "LIZ LINGERIE" });
      list.Add(new Exhibitor { Id = 242 , Name = "LAUNDROMAT" });
      list.Add(new Exhibitor { Id = 243 , Name = "BRETAS" });
      list.Add(new Exhibitor { Id = 244 , Name = "MAX ACESSORIOS" });
      list.Add(new Exhibitor { Id = 245 , Name = "SMART FIT" });
      list.Add(new Exhibitor { Id = 246 , Name = "INTIMISSIMI" });
      list.Add(new Exhibitor { Id = 247 , Name = "MARIA BRASILEIRA" });
      list.Add(new Exhibitor { Id = 248 , Name = "CITY SHOES" });
      list.Add(new Exhibitor { Id = 249 , Name = "100% PET" });
      list.Add(new Exhibitor { Id = 250 , Name = "AVATIM" });
      list.Add(new Exhibitor { Id = 251 , Name = "WOLLNER" });
      list.Add(new Exhibitor { Id = 252 , Name = "IPIRANGA" });
      list.Add(new Exhibitor { Id = 253 , Name = "MY GLOSS" });
      list.Add(new Exhibitor { Id = 254 , Name = "" });
      list.Add(new Exhibitor { Id = 255 , Name = "4ALL" });
      list.Add(new Exhibitor { Id = 256 , Name = "CONSTANCE" });
      list.Add(new Exhibitor { Id = 257 , Name = "DIA %" });
      list.Add(new Exhibitor { Id = 258 , Name = "AD SHOPPING" });
      list.Add(new Exhibitor { Id = 259 , Name = "ECOVILLE" });
      list.Add(new Exhibitor { Id = 260 , Name = "HELP" });
      list.Add(new Exhibitor { Id = 261 , Name = "QUALITY LAVANDERIA" });
      list.Add(new Exhibitor { Id = 262 , Name = "NETPLAN" });
      list.Add(new Exhibitor { Id = 263 , Name = "ABLSAN SHOPPING CENTER" });
      list.Add(new Exhibitor { Id = 264 , Name = "NEXT LEVEL SPORTS" });
      list.Add(new Exhibitor { Id = 265 , Name = "CROASONHO" });
      list.Add(new Exhibitor { Id = 266 , Name = "GRUPO SOARES PEREIRA" });
      list.Add(new Exhibitor { Id = 267 , Name = "STERNA CAFÉ" });
      list.Add(new Exhibitor { Id = 268 , Name = "CENTER PANOS" });
      list.Add(new Exhibitor { Id = 269 , Name = "CIA DO FRANCHISING" });
      list.Add(new Exhibitor { Id = 270 , Name = "SORRISUS" });
      list.Add(new Exhibitor { Id = 271 , Name = "" });
      list.Add(new Exhibitor { Id = 272 , Name = "" });
      list.Add(new Exhibitor { Id = 273 , Name = "SKETCH" });
      list.Add(new Exhibitor { Id = 274 , Name = "MISS PINK" });
      list.Add(new Exhibitor { Id = 275 , Name = "AMOR & CHOCOLATE" });
      list.Add(new Exhibitor { Id = 276 , Name = "BAGGAGIO" });
      list.Add(new Exhibitor { Id = 277 , Name = "FAST AÇAÍ" });
      list.Add(new Exhibitor { Id = 278 , Name = "BILLY THE GRILL" });
      list.Add(new Exhibitor { Id = 279 , Name = "ECOVILLE" });
      list.Add(new Exhibitor { Id = 280 , Name = "MTCRED" });
      list.Add(new Exhibitor { Id = 281 , Name = "TOTVS" });
      list.Add(new Exhibitor { Id = 282 , Name = "ARRANJOS EXPRESS" });
      list.Add(new Exhibitor { Id = 283 , Name = "ACQUALIVE GROUP" });
      list.Add(new Exhibitor { Id = 284 , Name = "" });
      list.Add(new Exhibitor { Id = 285 , Name = "US FRANCHISE" });
      list.Add(new Exhibitor { Id = 286 , Name = "" });
      list.Add(new Exhibitor { Id = 287 , Name = "" });
      // Ids 288 and 292 differ only by an apostrophe. An exact string comparison treats them as
      // two names, while any matching that strips punctuation would merge them into one.
      list.Add(new Exhibitor { Id = 288 , Name = "LUG'S" });
      list.Add(new Exhibitor { Id = 289 , Name = "" });
      list.Add(new Exhibitor { Id = 290 , Name = "" });
      list.Add(new Exhibitor { Id = 291 , Name = "" });
      list.Add(new Exhibitor { Id = 292 , Name = "LUGS" });
      list.Add(new Exhibitor { Id = 293 , Name = "PATRONI PIZZA" });
      list.Add(new Exhibitor { Id = 294 , Name = "BURGUER +" });
      list.Add(new Exhibitor { Id = 295 , Name = "PELO MENOS" });
      list.Add(new Exhibitor { Id = 296 , Name = "FRANGO NO POTE" });
      list.Add(new Exhibitor { Id = 297 , Name = "MR. KIDS" });
      list.Add(new Exhibitor { Id = 298 , Name = "GLOBAL STUDY" });
      list.Add(new Exhibitor { Id = 299 , Name = "ZAP ACCESSORIES" });
      list.Add(new Exhibitor { Id = 300 , Name = "" });
      list.Add(new Exhibitor { Id = 301 , Name = "CLINICÃO" });
      list.Add(new Exhibitor { Id = 302 , Name = "IE. INTERCÂMBIO" });
      list.Add(new Exhibitor { Id = 303 , Name = "SALCH&PÃO" });
      list.Add(new Exhibitor { Id = 304 , Name = "FACILIMPA" });
      list.Add(new Exhibitor { Id = 305 , Name = "EASY CHARGE" });
      list.Add(new Exhibitor { Id = 306 , Name = "TOP ENGLISH" });
      list.Add(new Exhibitor { Id = 307 , Name = "OVEN PIZZA" });
      list.Add(new Exhibitor { Id = 308 , Name = "W.W. SÓ VARAIS" });
      list.Add(new Exhibitor { Id = 309 , Name = "PIZZAME" });
      list.Add(new Exhibitor { Id = 310 , Name = "REMAX" });
      list.Add(new Exhibitor { Id = 311 , Name = "WORLD STUDY" });
      list.Add(new Exhibitor { Id = 312 , Name = "BRASIL FRANCHISING" });
      list.Add(new Exhibitor { Id = 313 , Name = "DAS BROT" });
      list.Add(new Exhibitor { Id = 314 , Name = "BEAUTY LINE" });
      list.Add(new Exhibitor { Id = 315 , Name = "DR. SHAPE" });
      list.Add(new Exhibitor { Id = 316 , Name = "VILE SOFT" });
      list.Add(new Exhibitor { Id = 317 , Name = "X-PLAY" });
      list.Add(new Exhibitor { Id = 318 , Name = "X PICANHA" });
      list.Add(new Exhibitor { Id = 319 , Name = "HOHRRAN" });
      list.Add(new Exhibitor { Id = 320 , Name = "GIGATRON" });
      list.Add(new Exhibitor { Id = 321 , Name = "PALAVRA DA MARCA" });
      list.Add(new Exhibitor { Id = 322 , Name = "10 PASTEIS" });
      list.Add(new Exhibitor { Id = 323 , Name = "MORDIDELA" });
      // This is the last entry with an empty Name. Empty ones are scattered from Id 1 up to here
      // rather than grouped, so no Id range below 325 can be assumed to be fully named.
      list.Add(new Exhibitor { Id = 324 , Name = "" });
      list.Add(new Exhibitor { Id = 325 , Name = "TEA SHOP BRASIL" });
      list.Add(new Exhibitor { Id = 326 , Name = "CASA DO CONSTRUTOR" });
      list.Add(new Exhibitor { Id = 327 , Name = "ED. LAMONICA" });
      list.Add(new Exhibitor { Id = 328 , Name = "WCHIC" });
      list.Add(new Exhibitor { Id = 329 , Name = "DR. LUBRIFICA" });
      list.Add(new Exhibitor { Id = 330 , Name = "SILUETS" });
      list.Add(new Exhibitor { Id = 331 , Name = "10 PASTEIS" });
      list.Add(new Exhibitor { Id = 332 , Name = "ACESSO SAUDE" });
      list.Add(new Exhibitor { Id = 333 , Name = "FATTO A MANO" });
      list.Add(new Exhibitor { Id = 334 , Name = "BODY CONCEPT" });
      list.Add(new Exhibitor { Id = 335 , Name = "MAPA DA MINA" });
      list.Add(new Exhibitor { Id = 336 , Name = "CAMILA ROCHA MICROPIGMENTAÇÃO" });
      list.Add(new Exhibitor { Id = 337 , Name = "MR. BLACK CAFÉ" });
      list.Add(new Exhibitor { Id = 338 , Name = "GUIA-SE" });
      list.Add(new Exhibitor { Id = 339 , Name = "TZ VIAGENS" });
      list.Add(new Exhibitor { Id = 340 , Name = "MORDIDELA" });
      // Last entry: Id 341 sets Count to 341, and the next free Id that keeps the Id equals index
      // + 1 rule is 342, appended after this line.
      list.Add(new Exhibitor { Id = 341 , Name = "GRÃO ESPRESSO" });
      // Delivers the list object itself, synchronously and within this call. LoadData keeps no
      // reference to it afterwards, so the receiver may sort or modify it without affecting later
      // loads, which build their own lists. If the callback throws, nothing after it runs and the
      // exception is placed in the Task that LoadData returned.
      _listener.OnDataRetrieved(list);
        }
    }
}
