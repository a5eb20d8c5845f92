/*
 * Works out the column headers of ITB maps, whose axis is read from a MAP table below a crossover
 * column and from a TPS table from that column on. getXoverCol finds the crossover, and
 * calcColumnHeader turns one axis byte into text or text back into a byte change. setColumnHeaders
 * fills a whole header array, and recalcHeaders refills it when a change touches the threshold
 * byte or either table.
 */
namespace RomRep {
using System;

    public partial class ITBMapHelper {
        /// <summary>
        /// Both axis tables hold column c's byte at start + (width - c) * 2, so for width 6 column
        /// 0 is at +12 and column 5 is at +2.
        /// </summary>
        public static int TPS_XOVER_LOC = 0x7ff0;
        public static int TPS_SCALAR_LOC = 0x642f;
        public static int MAP_SCALAR_LOC = 0x63d2;
        public static int getXoverCol(byte[] thefile, int width) {
            int axsrc = thefile[TPS_XOVER_LOC];
            width--; /* we don't need the xover loc */
            int startaddr = MAP_SCALAR_LOC + 2;
            // Scans upward from the byte at MAP+4 while that byte is above the threshold. E.g.
            // width 6, threshold 100 and bytes 150, 120, 90 give 4, then 3, and stop at 2. Returns
            // -1 if every byte is above the threshold, and a negative value without reading for a
            // width below 2.
            int i = width - 1; /* ignore xover loc */
            if (i >= 0) {
                int addr = ((((width) - i) * 2) + startaddr);
                while (axsrc < thefile[addr]) {
                    --i;
                    addr += 2;
                    if (i < 0) {
                        break;
                    }
                }
            }
            return i;
        }
        public static ByteChange calcXoverCol(byte[] thefile, int col, int width) {
            if (col >= width) {
                return null;
            }
            int startaddr = MAP_SCALAR_LOC + 2;
            // The new threshold is the MAP byte of column col.
            byte newxover = thefile[(((width - col) * 2) + startaddr) - 2];
            return new ByteChange(TPS_XOVER_LOC, newxover);
        }

        public static bool canEditHeader(int width, bool column, int columnOrRow) {
            if (!column) {
                return false;
            }
            if (columnOrRow > 0 && columnOrRow < width - 1) {
                return true;
            }
            return false;
        }

        public static string calcColumnHeader(byte[] thefile, int col, int width, int xovercol) {
            int start = ITBMapHelper.TPS_SCALAR_LOC;
            if (col < xovercol) {
                start = ITBMapHelper.MAP_SCALAR_LOC;
            }
            int loc = (((width - col)) * 2) + start;
            int axisval = thefile[loc];
            if (col < xovercol) {
                int inhg = Engine.voltsToInHg(Engine.rawToVolts(axisval), 0);
                return inhg.ToString();
            } else {
                // Integer division: raw 250 gives 100%, and raw 51 gives 0%.
                int tpspct = (axisval - 50) / 2;
                return tpspct.ToString() + "%";
            }
        }

        public static ByteChange calcColumnHeader(byte[] thefile, int col, int width, String val) {
            int xovercol = getXoverCol(thefile, width);
            int start = ITBMapHelper.TPS_SCALAR_LOC;
            if (col < xovercol) {
                start = ITBMapHelper.MAP_SCALAR_LOC;
            }
            int loc = (((width - col)) * 2) + start;
            ByteChange bc = null;
            int pct = zaldaria.Common.extractInt(val);
            if (col < width && col >= xovercol) {
                bc = new ByteChange(loc, ((byte)((pct * 2) + 50)));
            } else if (col >= 0 && col < xovercol) {
                bc = new ByteChange(loc, ((byte)(Engine.inHgToRaw(pct, 0))));
            }
            // Clamps the new byte between its neighbours. A byte not below the next column's byte
            // (at loc-2) becomes one less than it, modulo 256. A byte below the previous column's
            // byte (at loc+2) becomes one more than it.
            if (bc != null) {
                if (bc.getByte() >= thefile[loc - 2]) {
                    bc = new ByteChange(loc, ((byte)(thefile[loc - 2] + 0xff)));
                } else if (bc.getByte() < thefile[loc + 2]) {
                    bc = new ByteChange(loc, ((byte)(thefile[loc + 2] + 1)));
                }
            }
            return bc;
        }

        public static bool recalcHeaders(byte[] file, String[] headers, ByteChange bc) {
            int addr = bc.getLocation();
            if (addr == TPS_XOVER_LOC ||
                (addr >= TPS_SCALAR_LOC + 4 && addr <= TPS_SCALAR_LOC + 34) ||
                (addr >= MAP_SCALAR_LOC + 4 && addr <= MAP_SCALAR_LOC + 34)) {
                setColumnHeaders(file, headers);
                return true;
            }

            return false;
        }

        public static void setColumnHeaders(byte[] thefile, string[] headers) {
            int xovercol = getXoverCol(thefile, headers.Length);
            for (int col = 0; col < headers.Length; col++) {
                headers[col] = calcColumnHeader(thefile, col, headers.Length, xovercol);
            }
        }
    }
}
