/*
 * Region codes with a country prefix: nine numbered AT_ codes, sixteen German states, 26 Swiss
 * cantons and NF at the end. BY carries suffixes 0 to 2, and SN and TH carry 0 and 1. The values
 * are implicit, so inserting a member renumbers every member after it.
 */
using Tools.Database;

namespace Personaleinsatzplaner
{
    public enum Regionen
    {
        AT_1,
        AT_2,
        AT_3,
        AT_4,
        AT_5,
        AT_6,
        AT_7,
        AT_8,
        AT_9,
        DE_BW,
        DE_BY0,
        DE_BY1,
        DE_BY2,
        DE_BE,
        DE_BB,
        DE_HB,
        DE_HH,
        DE_HE,
        DE_MV,
        DE_NI,
        DE_NW,
        DE_RP,
        DE_SL,
        DE_SN0,
        DE_SN1,
        DE_ST,
        DE_SH,
        DE_TH0,
        DE_TH1,
        CH_AG,
        CH_AR,
        CH_AI,
        CH_BL,
        CH_BS,
        CH_BE,
        CH_FR,
        CH_GE,
        CH_GL,
        CH_GR,
        CH_JU,
        CH_LU,
        CH_NE,
        CH_NW,
        CH_OW,
        CH_SH,
        CH_SZ,
        CH_SO,
        CH_SG,
        CH_TI,
        CH_TG,
        CH_UR,
        CH_VD,
        CH_VS,
        CH_ZG,
        CH_ZH,
        NF
    }
}
