using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;

namespace A
{
    internal partial class WWO : PDO, ZUV, IDisposable
    {
        private partial class HLO
        {
            public List<ULO> I { get; }

            private void XL(DeviceTrack track)
            {
                ELO eLO = yf(native: true);
                if (eLO != null)
                {
                    QWO.I(ly, ZLO.CV);
                }
                if (string.IsNullOrEmpty(track.MK))
                {
                    if (eLO == null)
                    {
                        eLO = new ELO();
                        eLO.NL = (VL() + 100) / 100;
                        eLO.JU = true;
                        eLO.IB = UBO.I(22213);
                        eLO.SortName = UBO.I(22213);
                        eLO.NameOrder = 4294967295L;
                    }
                    track.ComposerId = eLO.NL;
                    track.ComposerOrder = VL() + 100;
                    eLO.NewId = eLO.NL;
                    eLO.NewNameOrder = eLO.NameOrder;
                    eLO.AU |= track.DI == LDO.DL;
                    SaveComposer(eLO);
                }
                else
                {
                    ELO eLO2 = yf(native: false, name: track.MK);
                    if (eLO2 != null)
                    {
                        track.ComposerId = eLO2.NL;
                        track.ComposerOrder = (int)eLO2.NameOrder;
                        if (!eLO2.AU && track.DI == LDO.DL)
                        {
                            eLO2.AU = true;
                            string value = string.Format(ZLO.BO, 1, eLO2.NL);
                            QWO.I(ly, value);
                        }
                    }
                    else
                    {
                        ALO aLO = new ALO();
                        aLO.vj = new ELO();
                        aLO.vj.AU = track.DI == LDO.DL;
                        aLO.vj.NL = (VL() + 100) / 100;
                        aLO.vj.JU = false;
                        aLO.vj.IB = track.MK;
                        aLO.vj.SortName = track.HU;
                        List<ELO> list = xj();
                        List<UDO> list2 = list.ConvertAll<UDO>(composer => composer);
                        list2.Add(aLO.vj);
                        list2.Sort(new DLO());
                        int num = list2.FindIndex(aLO.I);
                        if (num != -1)
                        {
                            aLO.vj.NewId = num + 1;
                            aLO.vj.NL = num + 1;
                            aLO.vj.NameOrder = (num + 1) * 100;
                            aLO.vj.NewNameOrder = (num + 1) * 100;
                            track.ComposerId = aLO.vj.NewId;
                            track.ComposerOrder = (int)aLO.vj.NewNameOrder;
                        }
                        else
                        {
                            throw new ArgumentException(UBO.I(22246));
                        }
                        QWO.I(ly, string.Format(ZLO.UV, aLO.vj.NL), makeThrow: true);
                        list.Insert(aLO.vj.NL - 1, aLO.vj);
                        bool flag = true;
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (i >= aLO.vj.NL - 1)
                            {
                                ELO eLO3 = list[i];
                                if (i > aLO.vj.NL - 1)
                                {
                                    eLO3.NewId = i + 1;
                                    eLO3.NewNameOrder = (i + 1) * 100;
                                    flag = false;
                                }
                                SaveComposer(eLO3);
                            }
                        }
                        string value2 = string.Format(ZLO.QO, aLO.vj.NewId);
                        QWO.I(ly, value2, flag);
                    }
                    if (eLO != null)
                    {
                        eLO.NewId = (VL() + 100) / 100;
                        eLO.NewNameOrder = eLO.NameOrder;
                        SaveComposer(eLO);
                    }
                }
            }

            private void SaveComposer(ELO composer)
            {
                List<SQLiteParameter> list = new List<SQLiteParameter>();
                list.Add(new SQLiteParameter(UBO.I(19809), composer.NewId));
                list.Add(new SQLiteParameter(UBO.I(20539), composer.IB));
                list.Add(new SQLiteParameter(UBO.I(19781), composer.NewNameOrder));
                list.Add(new SQLiteParameter(UBO.I(22261), composer.SortName));
                list.Add(new SQLiteParameter(UBO.I(22129), composer.JU ? 1 : 0));
                list.Add(new SQLiteParameter(UBO.I(22146), composer.AU ? 1 : 0));
                QWO.I(ly, ZLO.LO, list.ToArray());
            }

            private ELO yf(bool native, string name = "")
            {
                List<Dictionary<string, object>> list = ZPO.I;
                if (native)
                {
                    string commandText = ZLO.EV;
                    list = QWO.I(ly, commandText, mn);
                }
                else
                {
                    List<SQLiteParameter> list2 = new List<SQLiteParameter>();
                    list2.Add(new SQLiteParameter(UBO.I(20539), name));
                    list = QWO.I(ly, ZLO.YV, list2.ToArray(), mn);
                }
                if (list == null || list.Count != 1)
                {
                    return null;
                }
                ELO eLO = xz(list[0]);
                return eLO;
            }

            private List<ELO> xj()
            {
                List<Dictionary<string, object>> list = QWO.I(ly, ZLO.GV, mn);
                List<ELO> list2 = new List<ELO>();
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        ELO item = xz(list[i]);
                        list2.Add(item);
                    }
                }
                return list2;
            }

            private ELO xz(Dictionary<string, object> row)
            {
                ELO eLO = new ELO();
                eLO.AU = (Convert.ToInt32(row[UBO.I(22064)]) == 1);
                eLO.NL = Convert.ToInt32(row[UBO.I(14496)]);
                eLO.JU = (Convert.ToInt32(row[UBO.I(21342)]) == 1);
                eLO.IB = row[UBO.I(20379)].ToString();
                eLO.NameOrder = Convert.ToInt64(row[UBO.I(21302)]);
                eLO.SortName = row[UBO.I(21323)].ToString();
                return eLO;
            }

            private int VL()
            {
                int result = QWO.I(ly, ZLO.KV, UBO.I(20550), make0inexistence: true);
                return result;
            }

            private void NL(DeviceTrack track)
            {
                string text = string.Empty;
                if (track.JU == WUV.BL)
                {
                    text = string.Format(ZLO.VO, ((BDO)track).JU);
                }
                else if (track.JU == WUV.VL || track.JU == WUV.DL)
                {
                    text = string.Format(ZLO.SO, ((BDO)track).JU);
                }
                else if (track.JU == WUV.PL || track.JU == WUV.WL)
                {
                    text = string.Format(ZLO.OO, ((BDO)track).JU);
                }
                else
                {
                    if (track.JU != WUV.Z && track.JU != WUV.LL && track.JU != WUV.OL && track.JU != WUV.QL)
                    {
                        throw new ArgumentException(UBO.I(20567));
                    }
                    text = string.Format(ZLO.PO, ((BDO)track).JU);
                }
                QWO.I(ly, text);
            }

            private void IL(DeviceTrack track)
            {
                bool flag = true;
                int num = QWO.I(ly, ZLO.XO, UBO.I(19635), make0inexistence: true);
                if (QWO.I(ly, ZLO.I, UBO.I(19635), make0inexistence: true) == 0 || num != 0)
                {
                    flag = false;
                }
                string fileKind = LUV.I(Path.GetExtension(track.TL), flag);
                CLO cLO = FindLocationKind(fileKind);
                if (cLO != null)
                {
                    track.LocationKindId = cLO.I;
                }
                else
                {
                    track.LocationKindId = yi(native: true) + 1;
                    SQLiteParameter[] array = HPO.I(2);
                    array[0] = new SQLiteParameter(UBO.I(19809), track.LocationKindId);
                    array[1] = new SQLiteParameter(UBO.I(21074), fileKind);
                    SQLiteParameter[] value = array;
                    QWO.I(ly, ZLO.ZO, value);
                }
                JL(track);
                string commandText = string.Format(ZLO.GO, track.NL, track.BaseLocationId, track.Location, track.HL, track.LocationKindId, ABO.OL(track.QW), ((BDO)track).JU);
                QWO.I(lz, commandText);
            }

            private void JL(DeviceTrack track)
            {
                CLO cLO = FindLocationKind(string.Empty, native: false);
                if (cLO != null)
                {
                    track.BaseLocationId = cLO.I;
                    return;
                }
                int num = yi(native: false);
                string text = UBO.I(22274);
                track.BaseLocationId = num;
                string value = string.Format(ZLO.HO, num, text);
                QWO.I(lz, value);
            }

            private CLO FindLocationKind(string kind, bool native = true)
            {
                if (native)
                {
                    SQLiteParameter[] array = HPO.I(1);
                    array[0] = new SQLiteParameter(UBO.I(21074), kind);
                    SQLiteParameter[] pPDO = array;
                    List<Dictionary<string, object>> list = QWO.I(ly, ZLO.MO, pPDO, UBO.I(22083), UBO.I(20530));
                    if (list != null && list.Count == 1)
                    {
                        int num = Convert.ToInt32(list[0][UBO.I(22083)]);
                        string text = list[0][UBO.I(20530)].ToString();
                        return new CLO(num, text);
                    }
                }
                else
                {
                    List<Dictionary<string, object>> list2 = QWO.I(lz, ZLO.AO, UBO.I(22083), UBO.I(22311));
                    if (list2 != null && list2.Count == 1)
                    {
                        int num2 = Convert.ToInt32(list2[0][UBO.I(22083)]);
                        string text2 = list2[0][UBO.I(22311)].ToString();
                        return new CLO(num2, text2);
                    }
                }
                return null;
            }

            private int yi(bool native = true)
            {
                int result = 0;
                if (native)
                {
                    result = QWO.I(ly, ZLO.JO, UBO.I(22320), make0inexistence: true);
                }
                else
                {
                    result = QWO.I(lz, ZLO.TO, UBO.I(22320), make0inexistence: true);
                }
                return result;
            }

            private void AL(DeviceTrack track)
            {
                ZL(track);
                HL(track);
                SQLiteParameter[] array = HPO.I(40);
                array[0] = new SQLiteParameter(UBO.I(19839), track.NL);
                array[1] = new SQLiteParameter(UBO.I(21074), (int)track.JU);
                long num = ABO.OL(track.BW);
                if (num < 0)
                {
                    num = ABO.OL(DateTime.Now);
                }
                array[2] = new SQLiteParameter(UBO.I(22331), num);
                array[3] = new SQLiteParameter(UBO.I(22358), track.BI);
                int num2 = (track.DI == LDO.DL || track.DI == LDO.VL) ? 0 : 1;
                array[4] = new SQLiteParameter(UBO.I(22369), num2);
                array[5] = new SQLiteParameter(UBO.I(22392), num2);
                array[6] = new SQLiteParameter(UBO.I(22423), track.TU);
                array[7] = new SQLiteParameter(UBO.I(22452), track.HU);
                array[8] = new SQLiteParameter(UBO.I(22473), track.FN);
                array[9] = new SQLiteParameter(UBO.I(22490), track.XK);
                array[10] = new SQLiteParameter(UBO.I(22515), track.NK);
                array[11] = new SQLiteParameter(UBO.I(22538), track.AK);
                array[12] = new SQLiteParameter(UBO.I(22561), track.TK);
                array[13] = new SQLiteParameter(UBO.I(22582), track.GenreId);
                array[14] = new SQLiteParameter(UBO.I(22599), track.AlbumId);
                array[15] = new SQLiteParameter(UBO.I(22616), track.AlbumArtistId);
                array[16] = new SQLiteParameter(UBO.I(22635), track.ComposerId);
                array[17] = new SQLiteParameter(UBO.I(19622), (!string.IsNullOrEmpty(track.IB)) ? track.IB : BOO.I);
                array[18] = new SQLiteParameter(UBO.I(22658), (!string.IsNullOrEmpty(track.LI)) ? track.LI : BOO.I);
                array[19] = new SQLiteParameter(UBO.I(22673), (!string.IsNullOrEmpty(track.WI)) ? track.WI : BOO.I);
                array[20] = new SQLiteParameter(UBO.I(22686), (!string.IsNullOrEmpty(track.RK)) ? track.RK : BOO.I);
                array[21] = new SQLiteParameter(UBO.I(22711), (!string.IsNullOrEmpty(track.MK)) ? track.MK : BOO.I);
                array[22] = new SQLiteParameter(UBO.I(22730), (!string.IsNullOrEmpty(track.SortName)) ? track.SortName : BOO.I);
                array[23] = new SQLiteParameter(UBO.I(22751), (!string.IsNullOrEmpty(track.AU)) ? track.AU : BOO.I);
                array[24] = new SQLiteParameter(UBO.I(22774), (!string.IsNullOrEmpty(track.TU)) ? track.TU : BOO.I);
                array[25] = new SQLiteParameter(UBO.I(22795), (!string.IsNullOrEmpty(track.JU)) ? track.JU : BOO.I);
                array[26] = new SQLiteParameter(UBO.I(22828), (!string.IsNullOrEmpty(track.HU)) ? track.HU : BOO.I);
                array[27] = new SQLiteParameter(UBO.I(22855), track.TitleOrder);
                array[28] = new SQLiteParameter(UBO.I(22878), track.TrackArtistOrder);
                array[29] = new SQLiteParameter(UBO.I(22903), track.AlbumOrder);
                array[30] = new SQLiteParameter(UBO.I(22926), track.GenreOrder);
                array[31] = new SQLiteParameter(UBO.I(22949), track.ComposerOrder);
                array[32] = new SQLiteParameter(UBO.I(22978), track.AlbumArtistOrder);
                array[33] = new SQLiteParameter(UBO.I(23013), track.SeriesNameOrder);
                array[34] = new SQLiteParameter(UBO.I(23038), (!string.IsNullOrEmpty(((BDO)track).JU)) ? ((BDO)track).JU : BOO.I);
                array[35] = new SQLiteParameter(UBO.I(23055), (!string.IsNullOrEmpty(track.Grouping)) ? track.Grouping : BOO.I);
                array[36] = new SQLiteParameter(UBO.I(23074), (!string.IsNullOrEmpty(track.BT)) ? track.BT : BOO.I);
                array[37] = new SQLiteParameter(UBO.I(23099), track.TrackArtistId);
                array[38] = new SQLiteParameter(UBO.I(23128), track.PhysicalOrder);
                long num3 = ABO.OL(track.UE);
                if (num3 < 0)
                {
                    num3 = ABO.OL(DateTime.Now);
                }
                array[39] = new SQLiteParameter(UBO.I(23157), num3);
                string commandText = string.Format(ZLO.EO, track.NL, track.ZU, track.SK, track.VK, track.JU, 0, 0, 0);
                string commandText2 = string.Format(ZLO.KO, track.NL);
                QWO.I(ly, ZLO.YO, array);
                QWO.I(ly, commandText);
                QWO.I(ma, commandText2);
                if (track.LW == WDO.DL)
                {
                    List<SQLiteParameter> list = new List<SQLiteParameter>();
                    list.Add(new SQLiteParameter(UBO.I(19809), track.NL));
                    list.Add(new SQLiteParameter(UBO.I(20539), (track.DI != LDO.OL) ? track.IB : track.LI));
                    list.Add(new SQLiteParameter(UBO.I(23184), (track.DI != LDO.OL) ? BOO.I : track.AU));
                    QWO.I(ly, ZLO.FO, list.ToArray());
                }
                if (track.DI == LDO.WL || track.DI == LDO.BL)
                {
                    string commandText3 = string.Format(ZLO.CO, track.NL, ABO.OL(track.UE));
                    QWO.I(ly, commandText3);
                }
                string commandText4 = string.Format(ZLO.UO, track.NL, ABO.OL(track.IK), ABO.OL(track.UE));
                QWO.I(ly, commandText4);
                TL(track);
            }

            private void TL(DeviceTrack track)
            {
                List<string> list = new List<string>();
                switch (track.JU)
                {
                    case WUV.QL:
                        list.Add(UBO.I(23203));
                        break;
                    case WUV.Z:
                        list.Add(UBO.I(23230));
                        break;
                    case WUV.OL:
                        list.Add(UBO.I(23245));
                        break;
                    case WUV.PL:
                        list.Add(UBO.I(23245));
                        list.Add(UBO.I(23268));
                        break;
                    case WUV.LL:
                        list.Add(UBO.I(23314));
                        break;
                    case WUV.WL:
                        list.Add(UBO.I(23314));
                        list.Add(UBO.I(23268));
                        break;
                    case WUV.DL:
                        list.Add(UBO.I(23268));
                        break;
                    case WUV.BL:
                        list.Add(UBO.I(23285));
                        break;
                    case WUV.VL:
                        list.Add(UBO.I(23335));
                        break;
                }
                string value = UBO.I(23356);
                for (int i = 0; i < list.Count; i++)
                {
                    value = ((i == list.Count - 1) ? MVO.I(value, list[i], UBO.I(23389)) : MVO.I(value, list[i], UBO.I(23400)));
                }
                if (list.Count != 0)
                {
                    value = LVO.I(value, string.Format(UBO.I(20979), track.NL));
                    QWO.I(ly, value);
                }
            }

            private void HL(DeviceTrack track)
            {
                int num = QWO.I(ly, ZLO.LP, UBO.I(23413), make0inexistence: true);
                int num2 = QWO.I(ly, ZLO.WP, UBO.I(23436), make0inexistence: true);
                int num3 = QWO.I(ly, ZLO.OP, UBO.I(23436), make0inexistence: true);
                int num4 = QWO.I(ly, ZLO.BP, UBO.I(23436), make0inexistence: true);
                if (track.DI != LDO.WL && track.DI != LDO.OL)
                {
                    if (num != 0)
                    {
                        track.SeriesNameOrder = num;
                    }
                    else if (num4 != 0)
                    {
                        track.SeriesNameOrder = (num2 == 0) ? num4 + 100 : num2 + 100;
                    }
                    else
                    {
                        track.SeriesNameOrder = 100;
                    }
                }
                else if (!string.IsNullOrEmpty(track.Grouping) || track.DI == LDO.OL)
                {
                    if (track.DI != LDO.OL)
                    {
                        List<SQLiteParameter> list = new List<SQLiteParameter>();
                        list.Add(new SQLiteParameter(UBO.I(23465), track.GenreId));
                        list.Add(new SQLiteParameter(UBO.I(23474), track.Grouping));
                        list.Add(new SQLiteParameter(UBO.I(23487), track.AlbumId));
                        int num5 = QWO.I(ly, ZLO.VP, list.ToArray(), UBO.I(23413), make0inexistence: true);
                        if (num5 != 0)
                        {
                            track.SeriesNameOrder = num5;
                        }
                        else
                        {
                            track.SeriesNameOrder = num3 + 100;
                            string value = string.Format(ZLO.SP, num3);
                            QWO.I(ly, value, makeThrow: true);
                        }
                    }
                    else
                    {
                        int num6 = QWO.I(ly, ZLO.PP, string.Empty, make0inexistence: true);
                        if (num6 == 0)
                        {
                            num6 = ((num != 0) ? (num - 100) : 0);
                        }
                        track.SeriesNameOrder = num6 + 100;
                        string value2 = string.Format(ZLO.SP, num6);
                        QWO.I(ly, value2, makeThrow: true);
                    }
                }
                else if (num2 != 0)
                {
                    track.SeriesNameOrder = num2;
                }
                else if (num != 0)
                {
                    track.SeriesNameOrder = num;
                }
                else if (num3 != 0)
                {
                    track.SeriesNameOrder = num3 + 100;
                }
                else
                {
                    track.SeriesNameOrder = 100;
                }
            }

            private void ZL(DeviceTrack track)
            {
                TLO tLO = new TLO();
                tLO.vk = track;
                string selectSql = UBO.I(23496);
                List<object> list = QWO.I(ly, selectSql, UBO.I(19745));
                List<DeviceTrack> list2 = new List<DeviceTrack>();
                foreach (object item2 in list)
                {
                    DeviceTrack uCV = new DeviceTrack();
                    uCV.SortName = item2.ToString();
                    list2.Add(uCV);
                }
                List<UDO> list3 = list2.ConvertAll<UDO>(item => item);
                list3.Add(tLO.vk);
                list3.Sort(new DLO());
                int num = list3.FindIndex(tLO.I);
                if (num != -1)
                {
                    tLO.vk.TitleOrder = (num + 1) * 100;
                    string sql = string.Format(ZLO.NP, tLO.vk.TitleOrder);
                    QWO.I(ly, sql, makeThrow: true);
                    return;
                }
                throw new ArgumentException(UBO.I(23593));
            }

            private bool yg()
            {
                if (ly == null && lz == null && ma == null)
                {
                    int num = 0;
                    if (mu)
                    {
                        return true;
                    }
                    while (!mu)
                    {
                        Thread.Sleep(200);
                        num++;
                        if (num == 300)
                        {
                            break;
                        }
                    }
                    return mu;
                }
                return ly != null && lz != null && !ReferenceEquals(ma, TPO.I);
            }

            private string GetMediaKindClause(LDO kind, string baseClause, string kindFormat, string reserved)
            {
                switch (kind)
                {
                    case LDO.QL:
                        return string.Format(kindFormat, 8);
                    case LDO.DL:
                        return string.Format(kindFormat, 1);
                    case LDO.BL:
                        return LVO.I(baseClause, UBO.I(23604));
                    case LDO.WL:
                        return LVO.I(baseClause, UBO.I(23700));
                    case LDO.LL:
                        return string.Format(kindFormat, 2);
                    case LDO.VL:
                        return LVO.I(baseClause, UBO.I(23649));
                    case LDO.OL:
                        return string.Format(kindFormat, 64);
                    case LDO.Z:
                    case LDO.DL | LDO.WL | LDO.QL | LDO.BL | LDO.VL:
                    case LDO.DL | LDO.LL | LDO.WL | LDO.QL | LDO.BL | LDO.VL | LDO.OL:
                        return baseClause;
                    default:
                        throw new ArgumentException(JVO.I(UBO.I(23743), kind));
                }
            }
        }
    }
}
