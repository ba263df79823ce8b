/*
 * Maps a book number and page number to a fixed XML string describing that page of a
 * Spanish-language story book. For books 1 to 21, GetPageTextProperties switches first on
 * bookNumber and then on page, and returns the matching literal at once; these literals never read
 * dataFromLUT. Each literal is a page element with a boxes list of positioned text boxes (font
 * size, colours, optional width, one or more numbered lines). For twenty of the twenty-one books
 * it also has a rollovers list, where each entry pairs a location with a graphic name and an audio
 * name. When no literal matches, the LUT data is converted to XML only if dataFromLUT is non-null
 * and bookNumber is 22 or more. In every other case the result is string.Empty. The method is
 * static and reads no state except the static _dataConverter member, so calls need no particular
 * order.
 */
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.CuentameUnCuento
{
    public partial class CuentameUnCuentoDataBook
    {
        /// <summary>
        /// Method that will retrieve the CuentameUnCuento layout data for a page of a book
        /// </summary>
        /// <param name="bookNumber">int with the book number to look for</param>
        /// <param name="page">int storing the current page so we know which layout to retrieve</param>
        /// <param name="dataFromLUT">Collection with the dynamic data from the LUT for this page</param>
        /// <returns>string storing the XML data for the page, or an empty string when none is found</returns>
        public static string GetPageTextProperties(int bookNumber, int page, CuentameUnCuentoData dataFromLUT = null)
        {
            // Each case for books 1 to 21 holds a nested switch on page, and every matching inner
            // case returns directly, so a book's break is reached only when the page is unmatched.
            // A bookNumber of 0, a negative number, or 22 and up matches no case and goes straight
            // to the LUT test after the switch. Example: (25, 3, data) skips the whole switch,
            // while (3, 5, data) returns the Book 3 literal and ignores data.
            switch (bookNumber)
            {
                #region Book1

                // Book 1 covers pages 1 to 11. Every box uses fontSize 48 and a highlightColor of
                // 0, 0, 255. Every textColor has components 0, 0, 0 (page 11 writes them without
                // spaces) except page 8, which uses 255, 255, 255. All eleven pages carry a width
                // element and between two and five rollovers. Graphic names follow a pageNhi_
                // pattern, and most audio names start with MNC_.
                case 1:
                    // Only pages 1 to 11 have cases. For a call such as (1, 12) or (1, 0), no
                    // inner case matches and control drops to the break below.
                    switch (page)
                    {

                        // (1, 1) returns this page: one box at 196.25, 14.90 with width 500 and
                        // three rollovers numbered 1 to 3. The page number attribute 1 equals the
                        // case value, as it does for every literal in this method.
                        case 1:
                            return "<page number=\"1\"><boxes><box number=\"1\"><location>196.25, 14.90</location><lines><line number=\"1\"><text>Hoy nos mudamos a nuestra nueva casa.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor><highlightColor>0, 0, 255</highlightColor><width>500</width></box></boxes><rollovers><rollover number=\"1\"><location>49, 382</location><graphicname>page1hi_girl</graphicname><audioname>MNC_niña_esp</audioname></rollover><rollover number=\"2\"><location>118, 72</location><graphicname>page1hi_boxes</graphicname><audioname>MNC_cajas_esp</audioname></rollover><rollover number=\"3\"><location>134, 0</location><graphicname>page1hi_apartment</graphicname><audioname>MNC_apartamento_esp</audioname></rollover></rollovers></page>";

                        // (1, 2): box at 134.85, 15.45 with width 500 and five rollovers, the
                        // fourth placed at 0, 0. Five is the largest rollover count in Book 1.
                        case 2:
                            return "<page number=\"2\"><boxes><box number=\"1\"><location>134.85, 15.45</location><lines><line number=\"1\"><text>Voy a extrañar mi casita.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor><highlightColor>0, 0, 255</highlightColor><width>500</width></box></boxes><rollovers><rollover number=\"1\"><location>150, 132</location><graphicname>page5hi_father</graphicname><audioname>MNC_papá_esp</audioname></rollover><rollover number=\"2\"><location>288, 145</location><graphicname>page5hi_mother</graphicname><audioname>MNC_mamá_esp</audioname></rollover><rollover number=\"3\"><location>476, 491</location><graphicname>page5hi_trashcan</graphicname><audioname>MNC_basurero_esp</audioname></rollover><rollover number=\"4\"><location>0, 0</location><graphicname>page5hi_truck</graphicname><audioname>MNC_camión_esp</audioname></rollover><rollover number=\"5\"><location>523, 406</location><graphicname>page5hi_cat</graphicname><audioname>MNC_gato_esp</audioname></rollover></rollovers></page>";

                        // (1, 3): box at 200.80, 30.65 with width 500. It has four rollovers, two
                        // of them on the left edge (x 0) at y 0 and y 336.
                        case 3:
                            return "<page number=\"3\"><boxes><box number=\"1\"><location>200.80, 30.65</location><lines><line number=\"1\"><text>Voy a extrañar mi árbol.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor><highlightColor>0, 0, 255</highlightColor><width>500</width></box></boxes><rollovers><rollover number=\"1\"><location>693, 157</location><graphicname>page3hi_swing</graphicname><audioname>MNC_columpio</audioname></rollover><rollover number=\"2\"><location>172, 332</location><graphicname>page3hi_coat</graphicname><audioname>MNC_abrigo_esp</audioname></rollover><rollover number=\"3\"><location>0, 0</location><graphicname>page3hi_tree</graphicname><audioname>MNC_árbol_esp</audioname></rollover><rollover number=\"4\"><location>0, 336</location><graphicname>page3hi_fence</graphicname><audioname>MNC_cerca_esp</audioname></rollover></rollovers></page>";

                        // (1, 4): the box starts near the left edge at 23.85, 50.40 with width 400
                        // and is followed by four rollovers.
                        case 4:
                            return "<page number=\"4\"><boxes><box number=\"1\"><location>23.85, 50.40</location><lines><line number=\"1\"><text>Voy a extrañar a mi maestra.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor><highlightColor>0, 0, 255</highlightColor><width>400</width></box></boxes><rollovers><rollover number=\"1\"><location>549, 57</location><graphicname>page2hi_teacher</graphicname><audioname>MNC_maestra_esp</audioname></rollover><rollover number=\"2\"><location>619, 261</location><graphicname>page2hi_books</graphicname><audioname>MNC_libros_esp</audioname></rollover><rollover number=\"3\"><location>331, 329</location><graphicname>page2hi_desk</graphicname><audioname>MNC_escritorio_esp</audioname></rollover><rollover number=\"4\"><location>351, 200</location><graphicname>page2hi_gift</graphicname><audioname>MNC_regalo_esp</audioname></rollover></rollovers></page>";

                        // (1, 5): box at 170.85, 0.35, almost on the top edge, with width 500.70
                        // and three rollovers.
                        case 5:
                            return "<page number=\"5\"><boxes><box number=\"1\"><location>170.85, 0.35</location><lines><line number=\"1\"><text>Voy a extrañar a mi mejor amiga.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor><highlightColor>0, 0, 255</highlightColor><width>500.70</width></box></boxes><rollovers><rollover number=\"1\"><location>267, 0</location><graphicname>page4hi_door</graphicname><audioname>MNC_puerta_esp</audioname></rollover><rollover number=\"2\"><location>0, 305</location><graphicname>page4hi_stairs</graphicname><audioname>MNC_escaleras_esp</audioname></rollover><rollover number=\"3\"><location>202, 122</location><graphicname>page4hi_friend</graphicname><audioname>MNC_amiga_esp</audioname></rollover></rollovers></page>";

                        // (1, 6): box at 200.90, 0.45 with width 500.50 and three rollovers. The
                        // literal sits on the line after return, which does not change the value
                        // returned.
                        case 6:
                            return
                                "<page number=\"6\"><boxes><box number=\"1\"><location>200.90, 0.45</location><lines><line number=\"1\"><text>¡Ya llegamos a nuestra nueva casa!</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor><highlightColor>0, 0, 255</highlightColor><width>500.50</width></box></boxes><rollovers><rollover number=\"1\"><location>212, 106</location><graphicname>page6hi_windows</graphicname><audioname>MNC_ventanas_esp</audioname></rollover><rollover number=\"2\"><location>300, 426</location><graphicname>page6hi_car</graphicname><audioname>MNC_carro_esp</audioname></rollover><rollover number=\"3\"><location>185, 298</location><graphicname>page6hi_family</graphicname><audioname>MNC_familia_esp</audioname></rollover></rollovers></page>";

                        // (1, 7): box at 415.80, 25.20 with width 376.20, the smallest non-zero
                        // width in Book 1, and three rollovers.
                        case 7:
                            return "<page number=\"7\"><boxes><box number=\"1\"><location>415.80, 25.20</location><lines><line number=\"1\"><text>Este es mi nuevo cuarto.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor><highlightColor>0, 0, 255</highlightColor><width>376.20</width></box></boxes><rollovers><rollover number=\"1\"><location>222, 272</location><graphicname>page7hi_shirt</graphicname><audioname>MNC_camiseta_esp</audioname></rollover><rollover number=\"2\"><location>196, 100</location><graphicname>page7hi_hair</graphicname><audioname>NNR_cabello_esp</audioname></rollover><rollover number=\"3\"><location>330, 427</location><graphicname>page7hi_boxes</graphicname><audioname>MNC_cajas_esp</audioname></rollover></rollovers></page>";

                        // (1, 8): the only Book 1 page whose textColor is 255, 255, 255. Its box
                        // sits low at 48.80, 460.70 with width 500.85, and it has three rollovers,
                        // the first at 0, 0.
                        case 8:
                            return "<page number=\"8\"><boxes><box number=\"1\"><location>48.80, 460.70</location><lines><line number=\"1\"><text>Este es el árbol donde ahora juego.</text></line></lines><fontSize>48</fontSize><textColor>255, 255, 255</textColor><highlightColor>0, 0, 255</highlightColor><width>500.85</width></box></boxes><rollovers><rollover number=\"1\"><location>0, 0</location><graphicname>page8hi_tree</graphicname><audioname>MNC_árbol_esp</audioname></rollover><rollover number=\"2\"><location>310, 166</location><graphicname>page8hi_coat</graphicname><audioname>MNC_abrigo_esp</audioname></rollover><rollover number=\"3\"><location>370, 172</location><graphicname>page8hi_head</graphicname><audioname>MNC_cabeza_esp</audioname></rollover></rollovers></page>";

                        // (1, 9): box at 26.55, 170.30 with width 423.80 and four rollovers, the
                        // last two with y 0 (284, 0 and 470, 0).
                        case 9:
                            return "<page number=\"9\"><boxes><box number=\"1\"><location>26.55, 170.30</location><lines><line number=\"1\"><text>Él es mi nuevo maestro.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor><highlightColor>0, 0, 255</highlightColor><width>423.80</width></box></boxes><rollovers><rollover number=\"1\"><location>310, 35</location><graphicname>page9hi_teacher</graphicname><audioname>MNC_maestro_esp</audioname></rollover><rollover number=\"2\"><location>115, 291</location><graphicname>page9hi_girl</graphicname><audioname>MNC_niña_esp</audioname></rollover><rollover number=\"3\"><location>284, 0</location><graphicname>page9hi_clock</graphicname><audioname>MNC_reloj_esp</audioname></rollover><rollover number=\"4\"><location>470, 0</location><graphicname>page9hi_board</graphicname><audioname>MNC_pizarrón_esp</audioname></rollover></rollovers></page>";

                        // (1, 10): box at 160.55, 20.30 with width 550.15, the widest Book 1 box,
                        // and two rollovers.
                        case 10:
                            return "<page number=\"10\"><boxes><box number=\"1\"><location>160.55, 20.30</location><lines><line number=\"1\"><text>Ella es mi nueva amiga y es muy linda.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor><highlightColor>0, 0, 255</highlightColor><width>550.15</width></box></boxes><rollovers><rollover number=\"1\"><location>321, 169</location><graphicname>page10hi_friend</graphicname><audioname>MNC_amiga_esp</audioname></rollover><rollover number=\"2\"><location>146, 189</location><graphicname>page10hi_face</graphicname><audioname>MNC_cara_esp</audioname></rollover></rollovers></page>";

                        // (1, 11): the box has an empty text element, width 0 and location
                        // -100000,-100000. Its children come in a different order (location,
                        // width, textColor, highlightColor, fontSize, lines), and its numbers have
                        // no space after the commas. Two rollovers follow, at 220, 100 and 399,
                        // 101.
                        case 11:
                            return "<page number=\"11\"><boxes><box number=\"1\"><location>-100000,-100000</location><width>0</width><textColor>0,0,0</textColor><highlightColor>0,0,255</highlightColor><fontSize>48</fontSize><lines><line number=\"1\"><text></text></line></lines></box></boxes><rollovers><rollover number=\"1\"><location>220, 100</location><graphicname>page11hi_girl</graphicname><audioname>MNC_niña_esp</audioname></rollover><rollover number=\"2\"><location>399, 101</location><graphicname>page11hi_friend</graphicname><audioname>MNC_amiga_esp</audioname></rollover></rollovers></page>";
                    }
                    
                    // Reached only for a Book 1 page outside 1 to 11. Because 1 is below 22, the
                    // LUT test after the switch fails and the method returns string.Empty,
                    // whatever dataFromLUT holds.
                    break;

                #endregion

                #region Book2

                // Book 2 covers pages 1 to 10 at fontSize 44, and every page writes highlightColor
                // as 235,102,119 without spaces. textColor is 0, 0, 0 on pages 1 to 7 and 255,
                // 255, 255 on pages 8 to 10. Only page 3 lacks a width element. Rollover counts
                // run from two to eight, graphic names use a pgN_ prefix, and audio names start
                // with NNR_.
                case 2:
                    // Pages 1 to 10 have cases. (2, 11) falls to the break below, and because 2 <
                    // 22 it returns the empty string.
                    switch (page)
                    {
                        // (2, 1): box at 54.10, 66.50 with width 325 and two rollovers.
                        case 1:
                            return "<page number=\"1\"><boxes><box number=\"1\"><location>54.10, 66.50</location><lines><line number=\"1\"><text>Rosita acaba de aprender a caminar.</text></line></lines><fontSize>44</fontSize><textColor>0, 0, 0</textColor><highlightColor>235,102,119</highlightColor><width>325</width></box></boxes><rollovers><rollover number=\"1\"><location>326, 202</location><graphicname>pg1_brother</graphicname><audioname>NNR_hermano_esp</audioname></rollover><rollover number=\"2\"><location>411, 76</location><graphicname>pg1_babysue</graphicname><audioname>NNR_Rosita_esp</audioname></rollover></rollovers></page>";

                        // (2, 2): the \n escape puts a real newline inside the single text line,
                        // so the returned text spans two lines. Box at 48.85, 468.05 with width
                        // 742.25, the widest in Book 2, and four rollovers.
                        case 2:
                            return "<page number=\"2\"><boxes><box number=\"1\"><location>48.85, 468.05</location><lines><line number=\"1\"><text>Poco a poco\ncamina hasta el baño.</text></line></lines><fontSize>44</fontSize><textColor>0, 0, 0</textColor><highlightColor>235,102,119</highlightColor><width>742.25</width></box></boxes><rollovers><rollover number=\"1\"><location>326, 15</location><graphicname>pg2_sink</graphicname><audioname>NNR_lavabo_esp</audioname></rollover><rollover number=\"2\"><location>109, 189</location><graphicname>pg2_pajamas</graphicname><audioname>NNR_pijamas_esp</audioname></rollover><rollover number=\"3\"><location>74, 79</location><graphicname>pg2_head</graphicname><audioname>NNR_cabeza_esp</audioname></rollover><rollover number=\"4\"><location>12, 285</location><graphicname>pg2_cat</graphicname><audioname>NNR_gato_esp</audioname></rollover></rollovers></page>";

                        // (2, 3): the only Book 2 box with no width element. Box at 235.40, 527.0
                        // with six rollovers; its text is the same as on pages 5 and 7.
                        case 3:
                            return "<page number=\"3\"><boxes><box number=\"1\"><location>235.40, 527.0</location><lines><line number=\"1\"><text>¡No, no, Rosita!</text></line></lines><fontSize>44</fontSize><textColor>0, 0, 0</textColor><highlightColor>235,102,119</highlightColor></box></boxes><rollovers><rollover number=\"1\"><location>34, 176</location><graphicname>pg3_baseball</graphicname><audioname>NNR_pelota_de_béisbol_esp</audioname></rollover><rollover number=\"2\"><location>154, 366</location><graphicname>pg3_cat</graphicname><audioname>NNR_gato_esp</audioname></rollover><rollover number=\"3\"><location>326, 190</location><graphicname>pg3_airplane</graphicname><audioname>NNR_avión_esp</audioname></rollover><rollover number=\"4\"><location>446, 61</location><graphicname>pg3_sister</graphicname><audioname>NNR_hermana_esp</audioname></rollover><rollover number=\"5\"><location>668, 29</location><graphicname>pg3_brother</graphicname><audioname>NNR_hermano_esp</audioname></rollover><rollover number=\"6\"><location>169, 133</location><graphicname>pg3_toothbrush</graphicname><audioname>NNR_cepillo_de_dientes_esp</audioname></rollover></rollovers></page>";

                        // (2, 4): box at 31.80, 478.25 with width 500 and eight rollovers numbered
                        // 1 to 8, the most in Book 2.
                        case 4:
                            return "<page number=\"4\"><boxes><box number=\"1\"><location>31.80, 478.25</location><lines><line number=\"1\"><text>Después, calladita camina a la cocina.</text></line></lines><fontSize>44</fontSize><textColor>0, 0, 0</textColor><highlightColor>235,102,119</highlightColor><width>500</width></box></boxes><rollovers><rollover number=\"1\"><location>159, 102</location><graphicname>pg4_apple</graphicname><audioname>NNR_manzana_esp</audioname></rollover><rollover number=\"2\"><location>39, 104</location><graphicname>pg4_shirt</graphicname><audioname>NNR_camiseta_esp</audioname></rollover><rollover number=\"3\"><location>24, 197</location><graphicname>pg4_pants</graphicname><audioname>NNR_pantalones_esp</audioname></rollover><rollover number=\"4\"><location>39, 271</location><graphicname>pg4_shoes</graphicname><audioname>NNR_zapatos_esp</audioname></rollover><rollover number=\"5\"><location>108, 293</location><graphicname>pg4_cat</graphicname><audioname>NNR_gato_esp</audioname></rollover><rollover number=\"6\"><location>450, 179</location><graphicname>pg4_baby</graphicname><audioname>NNR_bebé_esp</audioname></rollover><rollover number=\"7\"><location>516, 0</location><graphicname>pg4_fridge</graphicname><audioname>NNR_refrigerador_esp</audioname></rollover><rollover number=\"8\"><location>188, 78</location><graphicname>pg4_oven</graphicname><audioname>NNR_estufa_esp</audioname></rollover></rollovers></page>";

                        // (2, 5): box at 400, 500 with width 400.85 and seven rollovers, the
                        // second on the left edge at 0, 215.
                        case 5:
                            return "<page number=\"5\"><boxes><box number=\"1\"><location>400, 500</location><lines><line number=\"1\"><text>¡No, no, Rosita!</text></line></lines><fontSize>44</fontSize><textColor>0, 0, 0</textColor><highlightColor>235,102,119</highlightColor><width>400.85</width></box></boxes><rollovers><rollover number=\"1\"><location>131, 350</location><graphicname>pg5_mouth</graphicname><audioname>NNR_boca_esp</audioname></rollover><rollover number=\"2\"><location>0, 215</location><graphicname>pg5_hands</graphicname><audioname>NNR_manos_esp</audioname></rollover><rollover number=\"3\"><location>215, 335</location><graphicname>pg5_eye</graphicname><audioname>NNR_ojo_esp</audioname></rollover><rollover number=\"4\"><location>83, 104</location><graphicname>pg5_hair</graphicname><audioname>NNR_cabello_esp</audioname></rollover><rollover number=\"5\"><location>360, 116</location><graphicname>pg5_pan</graphicname><audioname>NNR_sartén_esp</audioname></rollover><rollover number=\"6\"><location>494, 210</location><graphicname>pg5_pajamas</graphicname><audioname>NNR_pijamas_esp</audioname></rollover><rollover number=\"7\"><location>557, 34</location><graphicname>pg5_head</graphicname><audioname>NNR_cabeza_esp</audioname></rollover></rollovers></page>";

                        // (2, 6): box near the top-left corner at 15, 5 with width 685.00 and six
                        // rollovers.
                        case 6:
                            return "<page number=\"6\"><boxes><box number=\"1\"><location>15, 5</location><lines><line number=\"1\"><text>Más tarde, despacito camina a la sala.</text></line></lines><fontSize>44</fontSize><textColor>0, 0, 0</textColor><highlightColor>235,102,119</highlightColor><width>685.00</width></box></boxes><rollovers><rollover number=\"1\"><location>180, 72</location><graphicname>pg6_lamp</graphicname><audioname>NNR_lámpara_esp</audioname></rollover><rollover number=\"2\"><location>216, 118</location><graphicname>pg6_table</graphicname><audioname>NNR_mesa_esp</audioname></rollover><rollover number=\"3\"><location>62, 107</location><graphicname>pg6_baby</graphicname><audioname>NNR_bebé_esp</audioname></rollover><rollover number=\"4\"><location>251, 455</location><graphicname>pg6_cat</graphicname><audioname>NNR_gato_esp</audioname></rollover><rollover number=\"5\"><location>356, 99</location><graphicname>pg6_boy</graphicname><audioname>NNR_niño_esp</audioname></rollover><rollover number=\"6\"><location>664, 215</location><graphicname>pg6_book</graphicname><audioname>NNR_libro_esp</audioname></rollover></rollovers></page>";

                        // (2, 7): box at 43.45, 515.0 with width 704.90 and four rollovers, the
                        // third at y 0 (88, 0).
                        case 7:
                            return "<page number=\"7\"><boxes><box number=\"1\"><location>43.45, 515.0</location><lines><line number=\"1\"><text>¡No, no, Rosita!</text></line></lines><fontSize>44</fontSize><textColor>0, 0, 0</textColor><highlightColor>235,102,119</highlightColor><width>704.90</width></box></boxes><rollovers><rollover number=\"1\"><location>22, 288</location><graphicname>pg7_cat</graphicname><audioname>NNR_gato_esp</audioname></rollover><rollover number=\"2\"><location>138, 70</location><graphicname>pg7_lamp</graphicname><audioname>NNR_lámpara_esp</audioname></rollover><rollover number=\"3\"><location>88, 0</location><graphicname>pg7_table</graphicname><audioname>NNR_mesa_esp</audioname></rollover><rollover number=\"4\"><location>484, 129</location><graphicname>pg7_girl</graphicname><audioname>NNR_niña_esp</audioname></rollover></rollovers></page>";

                        // (2, 8): first Book 2 page with textColor 255, 255, 255, which continues
                        // through page 10. Box at 35.85, 39.05 with width 240.90 and five
                        // rollovers.
                        case 8:
                            return "<page number=\"8\"><boxes><box number=\"1\"><location>35.85, 39.05</location><lines><line number=\"1\"><text>Ya cansada, camina hasta mi cuarto.</text></line></lines><fontSize>44</fontSize><textColor>255, 255, 255</textColor><highlightColor>235,102,119</highlightColor><width>240.90</width></box></boxes><rollovers><rollover number=\"1\"><location>232, 142</location><graphicname>pg8_hair</graphicname><audioname>NNR_cabello_esp</audioname></rollover><rollover number=\"2\"><location>364, 449</location><graphicname>pg8_eye</graphicname><audioname>NNR_ojo_esp</audioname></rollover><rollover number=\"3\"><location>498, 485</location><graphicname>pg8_hand</graphicname><audioname>NNR_mano_esp</audioname></rollover><rollover number=\"4\"><location>485, 0</location><graphicname>pg8_door</graphicname><audioname>NNR_puerta_esp</audioname></rollover><rollover number=\"5\"><location>503, 93</location><graphicname>pg8_baseball_glove</graphicname><audioname>NNR_guante_de_béisbol_esp</audioname></rollover></rollovers></page>";

                        // (2, 9): box at 15, 15 with width 215, the narrowest Book 2 box, and
                        // seven rollovers, the sixth at 0, 0.
                        case 9:
                            return "<page number=\"9\"><boxes><box number=\"1\"><location>15, 15</location><lines><line number=\"1\"><text>Y se queda dormidita en mi cama.</text></line></lines><fontSize>44</fontSize><textColor>255, 255, 255</textColor><highlightColor>235,102,119</highlightColor><width>215</width></box></boxes><rollovers><rollover number=\"1\"><location>252, 134</location><graphicname>pg9_ball</graphicname><audioname>NNR_pelota_esp</audioname></rollover><rollover number=\"2\"><location>233, 244</location><graphicname>pg9_sock</graphicname><audioname>NNR_calcetín_esp</audioname></rollover><rollover number=\"3\"><location>298, 125</location><graphicname>pg9_toy</graphicname><audioname>NNR_juguete_esp</audioname></rollover><rollover number=\"4\"><location>349, 6</location><graphicname>pg9_brother</graphicname><audioname>NNR_hermano_esp</audioname></rollover><rollover number=\"5\"><location>367, 161</location><graphicname>pg9_cat</graphicname><audioname>NNR_gato_esp</audioname></rollover><rollover number=\"6\"><location>0, 0</location><graphicname>pg9_bed</graphicname><audioname>NNR_cama_esp</audioname></rollover><rollover number=\"7\"><location>483, 151</location><graphicname>pg9_baby</graphicname><audioname>NNR_bebé_esp</audioname></rollover></rollovers></page>";

                        // (2, 10): the last Book 2 page. Box at 480, 55 with width 450.00 and five
                        // rollovers.
                        case 10:
                            return "<page number=\"10\"><boxes><box number=\"1\"><location>480, 55</location><lines><line number=\"1\"><text>Dulces sueños, Rosita.</text></line></lines><fontSize>44</fontSize><textColor>255, 255, 255</textColor><highlightColor>235,102,119</highlightColor><width>450.00</width></box></boxes><rollovers><rollover number=\"1\"><location>117, 0</location><graphicname>pg10_window</graphicname><audioname>NNR_ventana_esp</audioname></rollover><rollover number=\"2\"><location>21, 101</location><graphicname>pg10_hair</graphicname><audioname>NNR_cabello_esp</audioname></rollover><rollover number=\"3\"><location>139, 266</location><graphicname>pg10_face</graphicname><audioname>NNR_cara_esp</audioname></rollover><rollover number=\"4\"><location>410, 330</location><graphicname>pg10_blanket</graphicname><audioname>NNR_cobija_esp</audioname></rollover><rollover number=\"5\"><location>490, 222</location><graphicname>pg10_cat</graphicname><audioname>NNR_gato_esp</audioname></rollover></rollovers></page>";
                    }
                    // Reached for any Book 2 page other than 1 to 10, such as (2, 0). The method
                    // then returns string.Empty.
                    break;

                #endregion

                #region Book3

                // Book 3 covers pages 1 to 11 at fontSize 39, with highlightColor 178,100,165 and
                // textColor 0, 0, 0 on every page. Every box has a width. The box y coordinate is
                // 49.25 on page 1, 48.80 on pages 2 to 6 and 49.30 on pages 7 to 11. Rollover
                // counts run from two to five, graphic names are pgN followed directly by a word,
                // and audio names start with VAMA_.
                case 3:
                    switch (page)
                    {
                        // (3, 1): box at 118.85, 49.25 with width 661.30 and three rollovers.
                        case 1:
                            return "<page number=\"1\"><boxes><box number=\"1\"><location>118.85, 49.25</location><lines><line number=\"1\"><text>¡Vamos a ir a la casa de mi abuelita!</text></line></lines><fontSize>39</fontSize><textColor>0, 0, 0</textColor><highlightColor>178,100,165</highlightColor><width>661.30</width></box></boxes><rollovers><rollover number=\"1\"><location>256, 115</location><graphicname>pg1girl</graphicname><audioname>VAMA_niña_esp</audioname></rollover><rollover number=\"2\"><location>136, 320</location><graphicname>pg1backpack</graphicname><audioname>VAMA_mochila_esp</audioname></rollover><rollover number=\"3\"><location>335, 473</location><graphicname>pg1panda</graphicname><audioname>VAMA_oso_panda_esp</audioname></rollover></rollovers></page>";
                            
                        // (3, 2): box at 254.35, 48.80 with width 391.35 and four rollovers.
                        case 2:
                            return "<page number=\"2\"><boxes><box number=\"1\"><location>254.35, 48.80</location><lines><line number=\"1\"><text>Llevo un vestido.</text></line></lines><fontSize>39</fontSize><textColor>0, 0, 0</textColor><highlightColor>178,100,165</highlightColor><width>391.35</width></box></boxes><rollovers><rollover number=\"1\"><location>223, 108</location><graphicname>pg2girl</graphicname><audioname>VAMA_niña_esp</audioname></rollover><rollover number=\"2\"><location>425, 239</location><graphicname>pg2dress</graphicname><audioname>VAMA_vestido_esp</audioname></rollover><rollover number=\"3\"><location>420, 417</location><graphicname>pg2backpack</graphicname><audioname>VAMA_mochila_esp</audioname></rollover><rollover number=\"4\"><location>533, 495</location><graphicname>pg2panda</graphicname><audioname>VAMA_oso_panda_esp</audioname></rollover></rollovers></page>";

                        // (3, 3): the first two of the four rollovers use different graphics
                        // (pg3coat1, pg3coat2) but the same audio, VAMA_abrigo_esp. Box at 253.70,
                        // 48.80 with width 392.75.
                        case 3:
                            return "<page number=\"3\"><boxes><box number=\"1\"><location>253.70, 48.80</location><lines><line number=\"1\"><text>Llevo dos abrigos.</text></line></lines><fontSize>39</fontSize><textColor>0, 0, 0</textColor><highlightColor>178,100,165</highlightColor><width>392.75</width></box></boxes><rollovers><rollover number=\"1\"><location>133, 158</location><graphicname>pg3coat1</graphicname><audioname>VAMA_abrigo_esp</audioname></rollover><rollover number=\"2\"><location>384, 261</location><graphicname>pg3coat2</graphicname><audioname>VAMA_abrigo_esp</audioname></rollover><rollover number=\"3\"><location>231, 119</location><graphicname>pg3girl</graphicname><audioname>VAMA_niña_esp</audioname></rollover><rollover number=\"4\"><location>490, 379</location><graphicname>pg3backpack</graphicname><audioname>VAMA_mochila_esp</audioname></rollover></rollovers></page>";

                        // (3, 4): five rollovers, three of them different shirt graphics sharing
                        // VAMA_camisa_esp. Box at 246.35, 48.80 with width 407.45.
                        case 4:
                            return "<page number=\"4\"><boxes><box number=\"1\"><location>246.35, 48.80</location><lines><line number=\"1\"><text>Llevo tres camisas.</text></line></lines><fontSize>39</fontSize><textColor>0, 0, 0</textColor><highlightColor>178,100,165</highlightColor><width>407.45</width></box></boxes><rollovers><rollover number=\"1\"><location>180, 166</location><graphicname>pg4shirt1</graphicname><audioname>VAMA_camisa_esp</audioname></rollover><rollover number=\"2\"><location>167, 292</location><graphicname>pg4shirt2</graphicname><audioname>VAMA_camisa_esp</audioname></rollover><rollover number=\"3\"><location>517, 278</location><graphicname>pg4shirt3</graphicname><audioname>VAMA_camisa_esp</audioname></rollover><rollover number=\"4\"><location>251, 127</location><graphicname>pg4girl</graphicname><audioname>VAMA_niña_esp</audioname></rollover><rollover number=\"5\"><location>399, 359</location><graphicname>pg4backpack</graphicname><audioname>VAMA_mochila_esp</audioname></rollover></rollovers></page>";

                        // (3, 5): box at 247.05, 48.80 with width 406.05 and three rollovers.
                        case 5:
                            return "<page number=\"5\"><boxes><box number=\"1\"><location>247.05, 48.80</location><lines><line number=\"1\"><text>Llevo cuatro libros.</text></line></lines><fontSize>39</fontSize><textColor>0, 0, 0</textColor><highlightColor>178,100,165</highlightColor><width>406.05</width></box></boxes><rollovers><rollover number=\"1\"><location>203, 243</location><graphicname>pg5books</graphicname><audioname>VAMA_libros_esp</audioname></rollover><rollover number=\"2\"><location>196, 111</location><graphicname>pg5girl</graphicname><audioname>VAMA_niña_esp</audioname></rollover><rollover number=\"3\"><location>396, 381</location><graphicname>pg5backpack</graphicname><audioname>VAMA_mochila_esp</audioname></rollover></rollovers></page>";

                        // (3, 6): box at 266.65, 48.80 with width 466.85 and three rollovers. This
                        // is the last page using y 48.80.
                        case 6:
                            return "<page number=\"6\"><boxes><box number=\"1\"><location>266.65, 48.80</location><lines><line number=\"1\"><text>Llevo cinco juguetes.</text></line></lines><fontSize>39</fontSize><textColor>0, 0, 0</textColor><highlightColor>178,100,165</highlightColor><width>466.85</width></box></boxes><rollovers><rollover number=\"1\"><location>134, 95</location><graphicname>pg6toys</graphicname><audioname>VAMA_juguetes_esp</audioname></rollover><rollover number=\"2\"><location>162, 206</location><graphicname>pg6girl</graphicname><audioname>VAMA_niña_esp</audioname></rollover><rollover number=\"3\"><location>394, 349</location><graphicname>pg6backpack</graphicname><audioname>VAMA_mochila_esp</audioname></rollover></rollovers></page>";

                        // (3, 7): box at 351.45, 49.30 with width 196.55, the narrowest in Book 3,
                        // and two rollovers.
                        case 7:
                            return "<page number=\"7\"><boxes><box number=\"1\"><location>351.45, 49.30</location><lines><line number=\"1\"><text>¡Ay no!</text></line></lines><fontSize>39</fontSize><textColor>0, 0, 0</textColor><highlightColor>178,100,165</highlightColor><width>196.55</width></box></boxes><rollovers><rollover number=\"1\"><location>123, 169</location><graphicname>pg7girl</graphicname><audioname>VAMA_niña_esp</audioname></rollover><rollover number=\"2\"><location>528, 337</location><graphicname>pg7backpack</graphicname><audioname>VAMA_mochila_esp</audioname></rollover></rollovers></page>";

                        // (3, 8): box at 235.85, 49.30 with width 428.45 and two rollovers.
                        case 8:
                            return "<page number=\"8\"><boxes><box number=\"1\"><location>235.85, 49.30</location><lines><line number=\"1\"><text>Saco un abrigo.</text></line></lines><fontSize>39</fontSize><textColor>0, 0, 0</textColor><highlightColor>178,100,165</highlightColor><width>428.45</width></box></boxes><rollovers><rollover number=\"1\"><location>124, 217</location><graphicname>pg8coat</graphicname><audioname>VAMA_abrigo_esp</audioname></rollover><rollover number=\"2\"><location>186, 104</location><graphicname>pg8girl</graphicname><audioname>VAMA_niña_esp</audioname></rollover></rollovers></page>";

                        // (3, 9): box at 225.70, 49.30 with width 448.75 and two rollovers, the
                        // girl graphic listed before the books graphic.
                        case 9:
                            return "<page number=\"9\"><boxes><box number=\"1\"><location>225.70, 49.30</location><lines><line number=\"1\"><text>Saco dos libros.</text></line></lines><fontSize>39</fontSize><textColor>0, 0, 0</textColor><highlightColor>178,100,165</highlightColor><width>448.75</width></box></boxes><rollovers><rollover number=\"1\"><location>159, 103</location><graphicname>pg9girl</graphicname><audioname>VAMA_niña_esp</audioname></rollover><rollover number=\"2\"><location>95, 193</location><graphicname>pg9books</graphicname><audioname>VAMA_libros_esp</audioname></rollover></rollovers></page>";

                        // (3, 10): three rollovers listed girl, backpack, toys. Box at 229.90,
                        // 49.30 with width 440.35.
                        case 10:
                            return "<page number=\"10\"><boxes><box number=\"1\"><location>229.90, 49.30</location><lines><line number=\"1\"><text>Saco tres juguetes.</text></line></lines><fontSize>39</fontSize><textColor>0, 0, 0</textColor><highlightColor>178,100,165</highlightColor><width>440.35</width></box></boxes><rollovers><rollover number=\"1\"><location>218, 140</location><graphicname>pg10girl</graphicname><audioname>VAMA_niña_esp</audioname></rollover><rollover number=\"2\"><location>476, 329</location><graphicname>pg10backpack</graphicname><audioname>VAMA_mochila_esp</audioname></rollover><rollover number=\"3\"><location>133, 249</location><graphicname>pg10toys</graphicname><audioname>VAMA_juguetes_esp</audioname></rollover></rollovers></page>";

                        // (3, 11): widest Book 3 box, 725 wide starting at x 75, with three
                        // rollovers.
                        case 11:
                            return "<page number=\"11\"><boxes><box number=\"1\"><location>75, 49.30</location><lines><line number=\"1\"><text>Listo. ¡Vamos a visitar a mi abuelita!</text></line></lines><fontSize>39</fontSize><textColor>0, 0, 0</textColor><highlightColor>178,100,165</highlightColor><width>725</width></box></boxes><rollovers><rollover number=\"1\"><location>262, 113</location><graphicname>pg11girl</graphicname><audioname>VAMA_niña_esp</audioname></rollover><rollover number=\"2\"><location>252, 301</location><graphicname>pg11backpack</graphicname><audioname>VAMA_mochila_esp</audioname></rollover><rollover number=\"3\"><location>362, 462</location><graphicname>pg11panda</graphicname><audioname>VAMA_oso_panda_esp</audioname></rollover></rollovers></page>";
                    }
                    // Reached for Book 3 pages outside 1 to 11, such as (3, 12). The method then
                    // returns string.Empty.
                    break;

                #endregion

                #region Book4

                // Book 4 covers pages 1 to 9 at fontSize 60, with highlightColor 0,104,251 and
                // textColor 0, 0, 0 on every page. Every page has exactly three rollovers. Width
                // is 350 on pages 1 to 5, 260 on page 7 and 400 on page 8, and pages 6 and 9 have
                // none. Audio names start with PHE_. Some graphic names carry a pageN prefix and
                // others are bare words.
                case 4:
                    switch (page)
                    {
                        // (4, 1): box at 457.25, 156.20 with width 350. Rollover graphics are
                        // page1hair, eye and page1mouth.
                        case 1:
                            return "<page number=\"1\"><boxes><box number=\"1\"><location>457.25, 156.20</location><lines><line number=\"1\"><text>¿Puedes cerrar un solo ojo a la vez?</text></line></lines><fontSize>60</fontSize><textColor>0, 0, 0</textColor><highlightColor>0,104,251</highlightColor><width>350</width></box></boxes><rollovers><rollover number=\"1\"><location>104, 45</location><graphicname>page1hair</graphicname><audioname>PHE_cabello_esp</audioname></rollover><rollover number=\"2\"><location>261, 220</location><graphicname>eye</graphicname><audioname>PHE_ojo_esp</audioname></rollover><rollover number=\"3\"><location>190, 298</location><graphicname>page1mouth</graphicname><audioname>PHE_boca_esp</audioname></rollover></rollovers></page>";

                        // (4, 2): box at 84.10, 189.60 with width 350. Rollover graphics are nose,
                        // ears and page2neck.
                        case 2:
                            return "<page number=\"2\"><boxes><box number=\"1\"><location>84.10, 189.60</location><lines><line number=\"1\"><text>¿Puedes mover tu nariz?</text></line></lines><fontSize>60</fontSize><textColor>0, 0, 0</textColor><highlightColor>0,104,251</highlightColor><width>350</width></box></boxes><rollovers><rollover number=\"1\"><location>566, 210</location><graphicname>nose</graphicname><audioname>PHE_nariz_esp</audioname></rollover><rollover number=\"2\"><location>456, 222</location><graphicname>ears</graphicname><audioname>PHE_orejas_esp</audioname></rollover><rollover number=\"3\"><location>490, 344</location><graphicname>page2neck</graphicname><audioname>PHE_cuello_esp</audioname></rollover></rollovers></page>";

                        // (4, 3): box at 398.05, 306.60 with width 350. Rollover graphics are
                        // page3head, arm and legs.
                        case 3:
                            return "<page number=\"3\"><boxes><box number=\"1\"><location>398.05, 306.60</location><lines><line number=\"1\"><text>¿Puedes pararte en un pie?</text></line></lines><fontSize>60</fontSize><textColor>0, 0, 0</textColor><highlightColor>0,104,251</highlightColor><width>350</width></box></boxes><rollovers><rollover number=\"1\"><location>277, 38</location><graphicname>page3head</graphicname><audioname>PHE_cabeza_esp</audioname></rollover><rollover number=\"2\"><location>338, 161</location><graphicname>arm</graphicname><audioname>PHE_brazo_esp</audioname></rollover><rollover number=\"3\"><location>49, 316</location><graphicname>legs</graphicname><audioname>PHE_piernas_esp</audioname></rollover></rollovers></page>";

                        // (4, 4): box at 100, 250 with width 350. Rollover graphics are face, arms
                        // and feet, the last at y 468.
                        case 4:
                            return "<page number=\"4\"><boxes><box number=\"1\"><location>100, 250</location><lines><line number=\"1\"><text>¿Puedes tocarte los dedos de los pies?</text></line></lines><fontSize>60</fontSize><textColor>0, 0, 0</textColor><highlightColor>0,104,251</highlightColor><width>350</width></box></boxes><rollovers><rollover number=\"1\"><location>364, 173</location><graphicname>face</graphicname><audioname>PHE_cara_esp</audioname></rollover><rollover number=\"2\"><location>467, 169</location><graphicname>arms</graphicname><audioname>PHE_brazos_esp</audioname></rollover><rollover number=\"3\"><location>490, 468</location><graphicname>feet</graphicname><audioname>PHE_pies_esp</audioname></rollover></rollovers></page>";

                        // (4, 5): box at 450, 45 with width 350, the last Book 4 page to use that
                        // width.
                        case 5:
                            return "<page number=\"5\"><boxes><box number=\"1\"><location>450, 45</location><lines><line number=\"1\"><text>¿Puedes hacer las cuatro cosas al mismo tiempo? ¡Inténtalo!</text></line></lines><fontSize>60</fontSize><textColor>0, 0, 0</textColor><highlightColor>0,104,251</highlightColor><width>350</width></box></boxes><rollovers><rollover number=\"1\"><location>217, 146</location><graphicname>page5eyes</graphicname><audioname>PHE_ojos_esp</audioname></rollover><rollover number=\"2\"><location>37, 250</location><graphicname>fingers</graphicname><audioname>PHE_dedos_esp</audioname></rollover><rollover number=\"3\"><location>229, 201</location><graphicname>page5mouth</graphicname><audioname>PHE_boca_esp</audioname></rollover></rollovers></page>";

                        // (4, 6): no width element. Box at 120, 35 with three rollovers, the third
                        // at 611, 64.
                        case 6:
                            return "<page number=\"6\"><boxes><box number=\"1\"><location>120, 35</location><lines><line number=\"1\"><text>¡Te ves chistoso!</text></line></lines><fontSize>60</fontSize><textColor>0, 0, 0</textColor><highlightColor>0,104,251</highlightColor></box></boxes><rollovers><rollover number=\"1\"><location>194, 403</location><graphicname>knee</graphicname><audioname>PHE_rodilla_esp</audioname></rollover><rollover number=\"2\"><location>485, 463</location><graphicname>page6hand</graphicname><audioname>PHE_mano_esp</audioname></rollover><rollover number=\"3\"><location>611, 64</location><graphicname>page6head</graphicname><audioname>PHE_cabeza_esp</audioname></rollover></rollovers></page>";

                        // (4, 7): box at 45, 60 with width 260, the narrowest given width in Book
                        // 4.
                        case 7:
                            return "<page number=\"7\"><boxes><box number=\"1\"><location>45, 60</location><lines><line number=\"1\"><text>¿Puedes tocarte la nariz con el dedo pulgar?</text></line></lines><fontSize>60</fontSize><textColor>0, 0, 0</textColor><highlightColor>0,104,251</highlightColor><width>260</width></box></boxes><rollovers><rollover number=\"1\"><location>240, 187</location><graphicname>page7hand</graphicname><audioname>PHE_mano_esp</audioname></rollover><rollover number=\"2\"><location>428, 44</location><graphicname>page7hair</graphicname><audioname>PHE_cabello_esp</audioname></rollover><rollover number=\"3\"><location>652, 167</location><graphicname>ear</graphicname><audioname>PHE_oreja_esp</audioname></rollover></rollovers></page>";

                        // (4, 8): box at 416.00, 58.60 with width 400, the widest in Book 4.
                        // Rollover graphics are forehead, tongue and chin, the last two 27 units
                        // apart vertically (290 and 317).
                        case 8:
                            return "<page number=\"8\"><boxes><box number=\"1\"><location>416.00, 58.60</location><lines><line number=\"1\"><text>¿Puedes tocarte la nariz con la lengua? ¡Inténtalo!</text></line></lines><fontSize>60</fontSize><textColor>0, 0, 0</textColor><highlightColor>0,104,251</highlightColor><width>400</width></box></boxes><rollovers><rollover number=\"1\"><location>138, 92</location><graphicname>forehead</graphicname><audioname>PHE_Frente_esp</audioname></rollover><rollover number=\"2\"><location>205, 290</location><graphicname>tongue</graphicname><audioname>PHE_lengua_esp</audioname></rollover><rollover number=\"3\"><location>205, 317</location><graphicname>chin</graphicname><audioname>PHE_barbilla_esp</audioname></rollover></rollovers></page>";

                        // (4, 9): the second Book 4 page without a width. Box at 85, 100 with
                        // three rollovers.
                        case 9:
                            return "<page number=\"9\"><boxes><box number=\"1\"><location>85, 100</location><lines><line number=\"1\"><text>¡Te ves muy chistoso!</text></line></lines><fontSize>60</fontSize><textColor>0, 0, 0</textColor><highlightColor>0,104,251</highlightColor></box></boxes><rollovers><rollover number=\"1\"><location>73, 401</location><graphicname>page9neck</graphicname><audioname>PHE_cuello_esp</audioname></rollover><rollover number=\"2\"><location>298, 235</location><graphicname>page9head</graphicname><audioname>PHE_cabeza_esp</audioname></rollover><rollover number=\"3\"><location>607, 327</location><graphicname>page9eyes</graphicname><audioname>PHE_ojos_esp</audioname></rollover></rollovers></page>";
                    }
                    // Reached for Book 4 pages outside 1 to 9, such as (4, 10). The method then
                    // returns string.Empty.
                    break;

                #endregion
                
                #region Book5
                
                // Book 5 covers pages 1 to 9 at fontSize 40, with highlightColor 255,146,60 and
                // textColor 0, 0, 0 throughout, and every box has a width. Graphic names use a
                // pageNhl_ pattern on pages 1 to 7 and pageNhi_ on pages 8 and 9. Audio names
                // start with LSDLF_.
                case 5:
                    switch (page)
                    {
                        // (5, 1): box at 441.65, 314.00 with width 409.85 and three rollovers, the
                        // first two only six units apart horizontally (28 and 34).
                        case 1:
                            return "<page number=\"1\"><boxes><box number=\"1\"><location>441.65, 314.00</location><lines><line number=\"1\"><text>El lunes encontré mangos.</text></line></lines><fontSize>40</fontSize><textColor>0, 0, 0</textColor><highlightColor>255,146,60</highlightColor><width>409.85</width></box></boxes><rollovers><rollover number=\"1\"><location>28, 7</location><graphicname>page1hl_monkey</graphicname><audioname>LSDLF_mono_esp</audioname></rollover><rollover number=\"2\"><location>34, 34</location><graphicname>page1hl_mango</graphicname><audioname>LSDLF_mango_esp</audioname></rollover><rollover number=\"3\"><location>255, 158</location><graphicname>page1hl_face</graphicname><audioname>LSDLF_cara_esp</audioname></rollover></rollovers></page>";
                        
                        // (5, 2): box at 500, 10 with width 300 and three rollovers.
                        case 2:
                            return "<page number=\"2\"><boxes><box number=\"1\"><location>500, 10</location><lines><line number=\"1\"><text>El martes encontré mandarinas.</text></line></lines><fontSize>40</fontSize><textColor>0, 0, 0</textColor><highlightColor>255,146,60</highlightColor><width>300</width></box></boxes><rollovers><rollover number=\"1\"><location>532, 153</location><graphicname>page2hl_tail</graphicname><audioname>LSDLF_cola_esp</audioname></rollover><rollover number=\"2\"><location>354, 172</location><graphicname>page2hl_fingers</graphicname><audioname>LSDLF_dedos_esp</audioname></rollover><rollover number=\"3\"><location>78, 92</location><graphicname>page2hl_tangerine</graphicname><audioname>LSDLF_mandarina_esp</audioname></rollover></rollovers></page>";

                        // (5, 3): box at 33.35, 35.00 with width 477.40, the widest in Book 5, and
                        // four rollovers, two of them at x 291.
                        case 3:
                            return "<page number=\"3\"><boxes><box number=\"1\"><location>33.35, 35.00</location><lines><line number=\"1\"><text>El miércoles encontré sandías.</text></line></lines><fontSize>40</fontSize><textColor>0, 0, 0</textColor><highlightColor>255,146,60</highlightColor><width>477.40</width></box></boxes><rollovers><rollover number=\"1\"><location>291, 43</location><graphicname>page3hl_monkey</graphicname><audioname>LSDLF_mono_esp</audioname></rollover><rollover number=\"2\"><location>67, 192</location><graphicname>page3hl_leaf</graphicname><audioname>LSDLF_hoja_esp</audioname></rollover><rollover number=\"3\"><location>291, 88</location><graphicname>page3hl_tail</graphicname><audioname>LSDLF_cola_esp</audioname></rollover><rollover number=\"4\"><location>277, 309</location><graphicname>page3hl_watermelon</graphicname><audioname>LSDLF_sandía_esp</audioname></rollover></rollovers></page>";

                        // (5, 4): box at 97.60, 45.00 with width 420.05 and five rollovers, tying
                        // page 8 for the most before page 9.
                        case 4:
                            return "<page number=\"4\"><boxes><box number=\"1\"><location>97.60, 45.00</location><lines><line number=\"1\"><text>El jueves encontré tres peras.</text></line></lines><fontSize>40</fontSize><textColor>0, 0, 0</textColor><highlightColor>255,146,60</highlightColor><width>420.05</width></box></boxes><rollovers><rollover number=\"1\"><location>346, 9</location><graphicname>page4hl_tree</graphicname><audioname>LSDLF_árbol_esp</audioname></rollover><rollover number=\"2\"><location>207, 251</location><graphicname>page4hl_arms</graphicname><audioname>LSDLF_brazos_esp</audioname></rollover><rollover number=\"3\"><location>520, 155</location><graphicname>page4hl_face</graphicname><audioname>LSDLF_cara_esp</audioname></rollover><rollover number=\"4\"><location>642, 193</location><graphicname>page4hl_ear</graphicname><audioname>LSDLF_oreja_esp</audioname></rollover><rollover number=\"5\"><location>215, 149</location><graphicname>page4hl_pears</graphicname><audioname>LSDLF_peras_esp</audioname></rollover></rollovers></page>";

                        // (5, 5): box at 25, 25 with width 276.65 and four rollovers.
                        case 5:
                            return "<page number=\"5\"><boxes><box number=\"1\"><location>25, 25</location><lines><line number=\"1\"><text>El viernes encontré higos muy grandes.</text></line></lines><fontSize>40</fontSize><textColor>0, 0, 0</textColor><highlightColor>255,146,60</highlightColor><width>276.65</width></box></boxes><rollovers><rollover number=\"1\"><location>472, 215</location><graphicname>page5hl_hand</graphicname><audioname>LSDLF_mano_esp</audioname></rollover><rollover number=\"2\"><location>208, 216</location><graphicname>page5hl_figs</graphicname><audioname>LSDLF_higos_esp</audioname></rollover><rollover number=\"3\"><location>8, 159</location><graphicname>page5hl_tree</graphicname><audioname>LSDLF_árbol_esp</audioname></rollover><rollover number=\"4\"><location>626, 15</location><graphicname>page5hl_bird</graphicname><audioname>LSDLF_pájaro_esp</audioname></rollover></rollovers></page>";

                        // (5, 6): box at 551.65, 39.00 with width 262.40 and four rollovers.
                        case 6:
                            return "<page number=\"6\"><boxes><box number=\"1\"><location>551.65, 39.00</location><lines><line number=\"1\"><text>El sábado encontré cerezas dulces.</text></line></lines><fontSize>40</fontSize><textColor>0, 0, 0</textColor><highlightColor>255,146,60</highlightColor><width>262.40</width></box></boxes><rollovers><rollover number=\"1\"><location>195, 111</location><graphicname>page6hl_cherries</graphicname><audioname>LSDLF_cerezas_esp</audioname></rollover><rollover number=\"2\"><location>431, 7</location><graphicname>page6hl_elbow</graphicname><audioname>LSDLF_codo_esp</audioname></rollover><rollover number=\"3\"><location>419, 264</location><graphicname>page6hl_thumb</graphicname><audioname>LSDLF_dedo_pulgar_esp</audioname></rollover><rollover number=\"4\"><location>109, 126</location><graphicname>page6hl_eyes</graphicname><audioname>LSDLF_ojos_esp</audioname></rollover></rollovers></page>";

                        // (5, 7): the text ends with an ellipsis character, and page 8's text
                        // begins with the same character. Box at 525, 225 with width 260.95, the
                        // smallest non-zero width in Book 5, and four rollovers.
                        case 7:
                            return "<page number=\"7\"><boxes><box number=\"1\"><location>525, 225</location><lines><line number=\"1\"><text>El domingo preparé una ensalada de frutas…</text></line></lines><fontSize>40</fontSize><textColor>0, 0, 0</textColor><highlightColor>255,146,60</highlightColor><width>260.95</width></box></boxes><rollovers><rollover number=\"1\"><location>8, 8</location><graphicname>page7hl_tree</graphicname><audioname>LSDLF_árbol_esp</audioname></rollover><rollover number=\"2\"><location>160, 240</location><graphicname>page7hl_fruit</graphicname><audioname>LSDLF_fruta_esp</audioname></rollover><rollover number=\"3\"><location>215, 35</location><graphicname>page7hl_monkey</graphicname><audioname>LSDLF_mono_esp</audioname></rollover><rollover number=\"4\"><location>235, 35</location><graphicname>page7hl_hands</graphicname><audioname>LSDLF_manos_esp</audioname></rollover></rollovers></page>";

                        // (5, 8): graphic names change from pageNhl_ to page8hi_. Box at 375, 15
                        // with width 346.25 and five rollovers.
                        case 8:
                            return "<page number=\"8\"><boxes><box number=\"1\"><location>375, 15</location><lines><line number=\"1\"><text>… y la compartí con toda mi familia.</text></line></lines><fontSize>40</fontSize><textColor>0, 0, 0</textColor><highlightColor>255,146,60</highlightColor><width>346.25</width></box></boxes><rollovers><rollover number=\"1\"><location>116, 175</location><graphicname>page8hi_face</graphicname><audioname>LSDLF_cara_esp</audioname></rollover><rollover number=\"2\"><location>412, 0</location><graphicname>page8hi_trunk</graphicname><audioname>LSDLF_tronco_esp</audioname></rollover><rollover number=\"3\"><location>257, 50</location><graphicname>page8hi_monkey</graphicname><audioname>LSDLF_mono_esp</audioname></rollover><rollover number=\"4\"><location>444, 326</location><graphicname>page8hi_knee</graphicname><audioname>LSDLF_rodilla_esp</audioname></rollover><rollover number=\"5\"><location>695, 125</location><graphicname>page8hi_leaf</graphicname><audioname>LSDLF_hoja_esp</audioname></rollover></rollovers></page>";

                        // (5, 9): the box has a self-closing empty text element, width 0 and
                        // location 0, 0. Seven rollovers form one row at y 0, with x rising from 0
                        // to 682 in steps of 112 to 118.
                        case 9:
                            return "<page number=\"9\"><boxes><box number=\"1\"><location>0, 0</location><lines><line number=\"1\"><text /></line></lines><fontSize>40</fontSize><textColor>0, 0, 0</textColor><highlightColor>255,146,60</highlightColor><width>0</width></box></boxes><rollovers><rollover number=\"1\"><location>0, 0</location><graphicname>page9hi_sunday</graphicname><audioname>LSDLF_domingo_esp</audioname></rollover><rollover number=\"2\"><location>118, 0</location><graphicname>page9hi_monday</graphicname><audioname>LSDLF_lunes_esp</audioname></rollover><rollover number=\"3\"><location>230, 0</location><graphicname>page9hi_tuesday</graphicname><audioname>LSDLF_martes_esp</audioname></rollover><rollover number=\"4\"><location>343, 0</location><graphicname>page9hi_wednesday</graphicname><audioname>LSDLF_miércoles_esp</audioname></rollover><rollover number=\"5\"><location>456, 0</location><graphicname>page9hi_thursday</graphicname><audioname>LSDLF_jueves_esp</audioname></rollover><rollover number=\"6\"><location>568, 0</location><graphicname>page9hi_friday</graphicname><audioname>LSDLF_viernes_esp</audioname></rollover><rollover number=\"7\"><location>682, 0</location><graphicname>page9hi_saturday</graphicname><audioname>LSDLF_sábado_esp</audioname></rollover></rollovers></page>";
                    }
                    break;

                #endregion

                #region Book6

                // Book 6 covers pages 1 to 17, the most pages of any book here. fontSize is 48
                // except 40 on page 16, and no page has a highlightColor. textColor is 0, 0, 0
                // except 255, 255, 255 on pages 2 and 14 and 196, 255, 255 on page 10. Only pages
                // 1, 5, 6, 8, 9, 12, 14, 15 and 16 give a width. Audio names start with VEZ_.
                case 6:
                    switch (page)
                    {
                        // (6, 1): box at 20.20, 20.10 with width 300 and five rollovers, and no
                        // highlightColor element.
                        case 1:
                            return "<page number=\"1\"><boxes><box number=\"1\"><location>20.20, 20.10</location><lines><line number=\"1\"><text>¡Yupi! Es día de ir al zoológico.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor><width>300</width></box></boxes><rollovers><rollover number=\"1\"><location>212, 227</location><graphicname>page1hi_Camera</graphicname><audioname>VEZ_cámara_esp</audioname></rollover><rollover number=\"2\"><location>61, 237</location><graphicname>page1hi_mom</graphicname><audioname>VEZ_mamá_esp</audioname></rollover><rollover number=\"3\"><location>363, 183</location><graphicname>page1hi_boy</graphicname><audioname>VEZ_niño_esp</audioname></rollover><rollover number=\"4\"><location>331, 42</location><graphicname>page1hi_statue</graphicname><audioname>VEZ_estatua_esp</audioname></rollover><rollover number=\"5\"><location>598, 52</location><graphicname>page1hi_bird</graphicname><audioname>VEZ_tucan_esp</audioname></rollover></rollovers></page>";

                        // (6, 2): textColor 255, 255, 255 and no width. Six rollovers, the first
                        // and fourth both at 0, 82.
                        case 2:
                            return "<page number=\"2\"><boxes><box number=\"1\"><location>62.80, 42.45</location><lines><line number=\"1\"><text>Primero, voy a ver los monos.</text></line></lines><fontSize>48</fontSize><textColor>255, 255, 255</textColor></box></boxes><rollovers><rollover number=\"1\"><location>0, 82</location><graphicname>page2hi_monkeys</graphicname><audioname>VEZ_monos_esp</audioname></rollover><rollover number=\"2\"><location>400, 127</location><graphicname>page2hi_tails</graphicname><audioname>VEZ_colas_esp</audioname></rollover><rollover number=\"3\"><location>275, 272</location><graphicname>page2hi_head</graphicname><audioname>VEZ_cabeza_esp</audioname></rollover><rollover number=\"4\"><location>0, 82</location><graphicname>page2hi_Arm</graphicname><audioname>VEZ_brazo_esp</audioname></rollover><rollover number=\"5\"><location>319, 187</location><graphicname>page2hi_fruit</graphicname><audioname>VEZ_fruta_esp</audioname></rollover><rollover number=\"6\"><location>215, 105</location><graphicname>page2hi_hand</graphicname><audioname>VEZ_mano_esp</audioname></rollover></rollovers></page>";

                        // (6, 3): box at 53.20, 0 on the top edge, with no width and four
                        // rollovers.
                        case 3:
                            return "<page number=\"3\"><boxes><box number=\"1\"><location>53.20, 0</location><lines><line number=\"1\"><text>Y les hago caras chistosas.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>185, 121</location><graphicname>page3hi_Hair</graphicname><audioname>VEZ_cabello</audioname></rollover><rollover number=\"2\"><location>72, 232</location><graphicname>page3hi_arms</graphicname><audioname>VEZ_brazos_esp</audioname></rollover><rollover number=\"3\"><location>270, 287</location><graphicname>page3hi_mouth</graphicname><audioname>VEZ_boca_esp</audioname></rollover><rollover number=\"4\"><location>0, 412</location><graphicname>page3hi_fence</graphicname><audioname>VEZ_cerca_esp</audioname></rollover></rollovers></page>";

                        // (6, 4): box at 55.90, 313.80 with no width and four rollovers, two at y
                        // 0 (301, 0 and 498, 0).
                        case 4:
                            return "<page number=\"4\"><boxes><box number=\"1\"><location>55.90, 313.80</location><lines><line number=\"1\"><text>Después, voy a ver las jirafas.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>56, 200</location><graphicname>page4hi_Bird</graphicname><audioname>VEZ_pájaro_esp</audioname></rollover><rollover number=\"2\"><location>301, 0</location><graphicname>page4hi_leaves</graphicname><audioname>VEZ_hojas_esp</audioname></rollover><rollover number=\"3\"><location>181, 45</location><graphicname>page4hi_giraffe</graphicname><audioname>VEZ_jirafa_esp</audioname></rollover><rollover number=\"4\"><location>498, 0</location><graphicname>page4hi_neck</graphicname><audioname>VEZ_cuello_esp</audioname></rollover></rollovers></page>";

                        // (6, 5): box at 39.25, 25.20 with width 700 and three rollovers.
                        case 5:
                            return "<page number=\"5\"><boxes><box number=\"1\"><location>39.25, 25.20</location><lines><line number=\"1\"><text>Mira como alcanzan árboles muy altos.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor><width>700</width></box></boxes><rollovers><rollover number=\"1\"><location>65, 227</location><graphicname>page5hi_People</graphicname><audioname>VEZ_gente_esp</audioname></rollover><rollover number=\"2\"><location>423, 36</location><graphicname>page5hi_apple</graphicname><audioname>VEZ_manzana_esp</audioname></rollover><rollover number=\"3\"><location>438, 192</location><graphicname>page5hi_head</graphicname><audioname>VEZ_cabeza_esp</audioname></rollover></rollovers></page>";

                        // (6, 6): box at 21.70, 8.40 with width 700 and four rollovers.
                        case 6:
                            return "<page number=\"6\"><boxes><box number=\"1\"><location>21.70, 8.40</location><lines><line number=\"1\"><text>En seguida, voy a ver los canguros.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor><width>700</width></box></boxes><rollovers><rollover number=\"1\"><location>386, 109</location><graphicname>page6hi_kangaroo</graphicname><audioname>VEZ_canguro_esp</audioname></rollover><rollover number=\"1\"><location>435, 278</location><graphicname>page6hi_Feet</graphicname><audioname>VEZ_pies_esp</audioname></rollover><rollover number=\"3\"><location>322, 417</location><graphicname>page6hi_head</graphicname><audioname>VEZ_cabeza_esp</audioname></rollover><rollover number=\"4\"><location>58, 333</location><graphicname>page6hi_tail</graphicname><audioname>VEZ_cola_esp</audioname></rollover></rollovers></page>";

                        // (6, 7): box low at 4.20, 502.45 with no width and five rollovers.
                        case 7:
                            return "<page number=\"7\"><boxes><box number=\"1\"><location>4.20, 502.45</location><lines><line number=\"1\"><text>Brincan y brincan. ¡Qué divertido!</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>255, 194</location><graphicname>page7hi_Arm</graphicname><audioname>VEZ_brazo_esp</audioname></rollover><rollover number=\"2\"><location>329, 142</location><graphicname>page7hi_shirt</graphicname><audioname>VEZ_camisa_esp</audioname></rollover><rollover number=\"3\"><location>430, 272</location><graphicname>page7hi_shorts</graphicname><audioname>VEZ_pantalones_cortos_esp</audioname></rollover><rollover number=\"4\"><location>382, 389</location><graphicname>page7hi_shoes</graphicname><audioname>VEZ_zapatos_esp</audioname></rollover><rollover number=\"5\"><location>676, 346</location><graphicname>page7hi_frog</graphicname><audioname>VEZ_rana_esp</audioname></rollover></rollovers></page>";

                        // (6, 8): box at 401.80, 30.65 with width 400 and five rollovers.
                        case 8:
                            return "<page number=\"8\"><boxes><box number=\"1\"><location>401.80, 30.65</location><lines><line number=\"1\"><text>Voy a ver las cebras también.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor><width>400</width></box></boxes><rollovers><rollover number=\"1\"><location>170, 0</location><graphicname>page8hi_Ears</graphicname><audioname>VEZ_orejas_esp</audioname></rollover><rollover number=\"2\"><location>156, 184</location><graphicname>page8hi_eyes</graphicname><audioname>VEZ_ojos_esp</audioname></rollover><rollover number=\"3\"><location>181, 389</location><graphicname>page8hi_mouth</graphicname><audioname>VEZ_boca_esp</audioname></rollover><rollover number=\"4\"><location>63, 412</location><graphicname>page8hi_grass</graphicname><audioname>VEZ_hierba_esp</audioname></rollover><rollover number=\"5\"><location>395, 151</location><graphicname>page8hi_zebra</graphicname><audioname>VEZ_cebras_esp</audioname></rollover></rollovers></page>";

                        // (6, 9): box at 18.70, 470.30 with width 700 and four rollovers, the
                        // first at 0, 78.
                        case 9:
                            return "<page number=\"9\"><boxes><box number=\"1\"><location>18.70, 470.30</location><lines><line number=\"1\"><text>Se la pasan comiendo y corriendo.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor><width>700</width></box></boxes><rollovers><rollover number=\"1\"><location>0, 78</location><graphicname>page9hi_Zebra</graphicname><audioname>VEZ_cebras_esp</audioname></rollover><rollover number=\"2\"><location>307, 105</location><graphicname>page9hi_face</graphicname><audioname>VEZ_cara_esp</audioname></rollover><rollover number=\"3\"><location>456, 184</location><graphicname>page9hi_hotdog</graphicname><audioname>VEZ_salchicha_esp</audioname></rollover><rollover number=\"4\"><location>161, 325</location><graphicname>page9hi_legs</graphicname><audioname>VEZ_piernas_esp</audioname></rollover></rollovers></page>";

                        // (6, 10): the only textColor in this method with components 196, 255,
                        // 255. Box at 157.80, 480.35 with no width and two rollovers.
                        case 10:
                            return "<page number=\"10\"><boxes><box number=\"1\"><location>157.80, 480.35</location><lines><line number=\"1\"><text>Luego, voy a ver los osos.</text></line></lines><fontSize>48</fontSize><textColor>196, 255, 255</textColor></box></boxes><rollovers><rollover number=\"1\"><location>62, 45</location><graphicname>page10hi_Bears</graphicname><audioname>VEZ_osos_esp</audioname></rollover><rollover number=\"2\"><location>372, 137</location><graphicname>page10hi_rock</graphicname><audioname>VEZ_roca_esp</audioname></rollover></rollovers></page>";

                        // (6, 11): box at 37.60, 43.30 with no width and two rollovers five units
                        // apart on x (99 and 94).
                        case 11:
                            return "<page number=\"11\"><boxes><box number=\"1\"><location>37.60, 43.30</location><lines><line number=\"1\"><text>Nadan contentos todo el día.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>99, 119</location><graphicname>page11hi_boy</graphicname><audioname>VEZ_niño_esp</audioname></rollover><rollover number=\"2\"><location>94, 109</location><graphicname>page11hi_people</graphicname><audioname>VEZ_gente_esp</audioname></rollover></rollovers></page>";

                        // (6, 12): box at 20.50, 20.45 with width 500 and two rollovers.
                        case 12:
                            return "<page number=\"12\"><boxes><box number=\"1\"><location>20.50, 20.45</location><lines><line number=\"1\"><text>Después, voy a ver los leones.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor><width>500</width></box></boxes><rollovers><rollover number=\"1\"><location>134, 145</location><graphicname>page12hi_Lion</graphicname><audioname>VEZ_león_esp</audioname></rollover><rollover number=\"2\"><location>196, 13</location><graphicname>page12hi_cubs</graphicname><audioname>VEZ_cachorros_esp</audioname></rollover></rollovers></page>";

                        // (6, 13): box at 9.20, 376.30 with no width and five rollovers.
                        case 13:
                            return "<page number=\"13\"><boxes><box number=\"1\"><location>9.20, 376.30</location><lines><line number=\"1\"><text>Saltan y rugen feroces.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>193, 42</location><graphicname>page13hi_Hair</graphicname><audioname>VEZ_cabello_esp</audioname></rollover><rollover number=\"2\"><location>383, 137</location><graphicname>page13hi_ear</graphicname><audioname>VEZ_oreja_esp</audioname></rollover><rollover number=\"3\"><location>173, 33</location><graphicname>page13hi_arms</graphicname><audioname>VEZ_brazos_esp</audioname></rollover><rollover number=\"4\"><location>475, 293</location><graphicname>page13hi_leg</graphicname><audioname>VEZ_pierna_esp</audioname></rollover><rollover number=\"5\"><location>499, 410</location><graphicname>page13hi_shoe</graphicname><audioname>VEZ_zapato_esp</audioname></rollover></rollovers></page>";

                        // (6, 14): textColor 255, 255, 255 with width 400 at 275.90, 450.80, and
                        // four rollovers.
                        case 14:
                            return "<page number=\"14\"><boxes><box number=\"1\"><location>275.90, 450.80</location><lines><line number=\"1\"><text>Por último, voy a ver los elefantes.</text></line></lines><fontSize>48</fontSize><textColor>255, 255, 255</textColor><width>400</width></box></boxes><rollovers><rollover number=\"1\"><location>129, 176</location><graphicname>page14hi_Trunk</graphicname><audioname>VEZ_trompa_esp</audioname></rollover><rollover number=\"2\"><location>296, 79</location><graphicname>page14hi_ear</graphicname><audioname>VEZ_oreja_esp</audioname></rollover><rollover number=\"3\"><location>23, 180</location><graphicname>page14hi_log</graphicname><audioname>VEZ_tronco_esp</audioname></rollover><rollover number=\"4\"><location>679, 263</location><graphicname>page14hi_tail</graphicname><audioname>VEZ_cola_esp</audioname></rollover></rollovers></page>";

                        // (6, 15): box at 61.60, 28.30 with width 400 and four rollovers.
                        case 15:
                            return "<page number=\"15\"><boxes><box number=\"1\"><location>61.60, 28.30</location><lines><line number=\"1\"><text>Son tan fuertes que levantan grandes troncos.</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor><width>400</width></box></boxes><rollovers><rollover number=\"1\"><location>21, 100</location><graphicname>page15hi_People</graphicname><audioname>VEZ_gente_esp</audioname></rollover><rollover number=\"2\"><location>198, 271</location><graphicname>page15hi_stick</graphicname><audioname>VEZ_palo_esp</audioname></rollover><rollover number=\"3\"><location>425, 278</location><graphicname>page15hi_body</graphicname><audioname>VEZ_cuerpo_esp</audioname></rollover><rollover number=\"4\"><location>479, 126</location><graphicname>page15hi_head</graphicname><audioname>VEZ_cabeza_esp</audioname></rollover></rollovers></page>";

                        // (6, 16): the only Book 6 page at fontSize 40 instead of 48, and it
                        // carries the book's longest text line. Box at 10.90, 31.45 with width 650
                        // and three rollovers.
                        case 16:
                            return "<page number=\"16\"><boxes><box number=\"1\"><location>10.90, 31.45</location><lines><line number=\"1\"><text>Me encanta venir al zoológico, pero ya es hora de irse...</text></line></lines><fontSize>40</fontSize><textColor>0, 0, 0</textColor><width>650</width></box></boxes><rollovers><rollover number=\"1\"><location>584, 0</location><graphicname>page16hi_Balloon</graphicname><audioname>VEZ_globo_esp</audioname></rollover><rollover number=\"2\"><location>428, 262</location><graphicname>page16hi_face</graphicname><audioname>VEZ_cara_esp</audioname></rollover><rollover number=\"3\"><location>241, 24</location><graphicname>page16hi_toys</graphicname><audioname>VEZ_juguetes_esp</audioname></rollover></rollovers></page>";

                        // (6, 17): the last Book 6 page. Box at 300.50, 87.65 with no width and
                        // two rollovers; (6, 18) would fall to the break.
                        case 17:
                            return "<page number=\"17\"><boxes><box number=\"1\"><location>300.50, 87.65</location><lines><line number=\"1\"><text>¡Adiós!</text></line></lines><fontSize>48</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>642, 153</location><graphicname>page17hi_Balloon</graphicname><audioname>VEZ_globo_esp</audioname></rollover><rollover number=\"2\"><location>110, 193</location><graphicname>page17hi_bus</graphicname><audioname>VEZ_autobús_esp</audioname></rollover></rollovers></page>";
                    }
                    break;

                #endregion

                #region Book7

                // Book 7 covers pages 1 to 15 at fontSize 36 with textColor 0, 0, 0 throughout.
                // Only page 13 has a highlightColor, and only pages 1, 5, 6, 7 and 11 give a
                // width. Each page has two to four rollovers. Graphic names are pgN followed by a
                // word, and audio names start with LCQMG_.
                case 7:
                    switch (page)
                    {
                        // (7, 1): box at 30.90, 143.35 with width 300. Three rollovers are stacked
                        // at y 214, 391 and 515.
                        case 1:
                            return "<page number=\"1\"><boxes><box number=\"1\"><location>30.90, 143.35</location><lines><line number=\"1\"><text>¿Qué cosas me gustan?</text></line></lines><fontSize>36</fontSize><textColor>0, 0, 0</textColor><width>300</width></box></boxes><rollovers><rollover number=\"1\"><location>355, 214</location><graphicname>pg1shirt</graphicname><audioname>LCQMG_camiseta_esp</audioname></rollover><rollover number=\"2\"><location>355, 391</location><graphicname>pg1pants</graphicname><audioname>LCQMG_pantalones_esp</audioname></rollover><rollover number=\"3\"><location>365, 515</location><graphicname>pg1shoes</graphicname><audioname>LCQMG_zapatos_esp</audioname></rollover></rollovers></page>";

                        // (7, 2): box at 262.80, 483.75 with no width and three rollovers, the
                        // first at y 0.
                        case 2:
                            return "<page number=\"2\"><boxes><box number=\"1\"><location>262.80, 483.75</location><lines><line number=\"1\"><text>Me gusta tomar helado.</text></line></lines><fontSize>36</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>272, 0</location><graphicname>pg2umbrella</graphicname><audioname>LCQMG_sombrilla_esp</audioname></rollover><rollover number=\"2\"><location>240, 334</location><graphicname>pg2table</graphicname><audioname>LCQMG_mesa_esp</audioname></rollover><rollover number=\"3\"><location>341, 280</location><graphicname>pg2icecream</graphicname><audioname>LCQMG_helado_esp</audioname></rollover></rollovers></page>";

                        // (7, 3): box at 170.10, 13.75 with no width and three rollovers, one on
                        // the left edge at 0, 131.
                        case 3:
                            return "<page number=\"3\"><boxes><box number=\"1\"><location>170.10, 13.75</location><lines><line number=\"1\"><text>Me gustan los ositos de peluche.</text></line></lines><fontSize>36</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>181, 109</location><graphicname>pg3teddybears</graphicname><audioname>LCQMG_osito_de_peluche_esp</audioname></rollover><rollover number=\"2\"><location>0, 131</location><graphicname>pg3bed</graphicname><audioname>LCQMG_cama_esp</audioname></rollover><rollover number=\"3\"><location>20, 222</location><graphicname>pg3brother</graphicname><audioname>LCQMG_hermano_esp</audioname></rollover></rollovers></page>";

                        // (7, 4): the text ends with an ellipsis character, and page 5's text
                        // continues it starting in lowercase. Box at 202.20, 513.70 with no width
                        // and two rollovers.
                        case 4:
                            return "<page number=\"4\"><boxes><box number=\"1\"><location>202.20, 513.70</location><lines><line number=\"1\"><text>Me gusta bailar descalza…</text></line></lines><fontSize>36</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>168, 116</location><graphicname>pg4feet</graphicname><audioname>LCQMG_pies_esp</audioname></rollover><rollover number=\"2\"><location>474, 159</location><graphicname>pg4shoes</graphicname><audioname>LCQMG_zapatos_esp</audioname></rollover></rollovers></page>";

                        // (7, 5): box at 427.95, 35.75 with width 275 and three rollovers, the
                        // first at 0, 120.
                        case 5:
                            return "<page number=\"5\"><boxes><box number=\"1\"><location>427.95, 35.75</location><lines><line number=\"1\"><text>cuando subo a mi cuarto.</text></line></lines><fontSize>36</fontSize><textColor>0, 0, 0</textColor><width>275</width></box></boxes><rollovers><rollover number=\"1\"><location>0, 120</location><graphicname>pg5stairs</graphicname><audioname>LCQMG_escaleras_esp</audioname></rollover><rollover number=\"2\"><location>111, 320</location><graphicname>pg5shoes</graphicname><audioname>LCQMG_zapatos_esp</audioname></rollover><rollover number=\"3\"><location>402, 160</location><graphicname>pg5feet</graphicname><audioname>LCQMG_pies_esp</audioname></rollover></rollovers></page>";

                        // (7, 6): box at 23.40, 42.75 with width 250, the narrowest given width in
                        // Book 7, and four rollovers.
                        case 6:
                            return "<page number=\"6\"><boxes><box number=\"1\"><location>23.40, 42.75</location><lines><line number=\"1\"><text>Me gusta leer cuentos.</text></line></lines><fontSize>36</fontSize><textColor>0, 0, 0</textColor><width>250</width></box></boxes><rollovers><rollover number=\"1\"><location>378, 325</location><graphicname>pg6book</graphicname><audioname>LCQMG_libro_esp</audioname></rollover><rollover number=\"2\"><location>240, 102</location><graphicname>pg6chair</graphicname><audioname>LCQMG_sillón_esp</audioname></rollover><rollover number=\"3\"><location>266, 40</location><graphicname>pg6brother</graphicname><audioname>LCQMG_hermano_esp</audioname></rollover><rollover number=\"4\"><location>227, 94</location><graphicname>pg6sister</graphicname><audioname>LCQMG_hermana_esp</audioname></rollover></rollovers></page>";

                        // (7, 7): box at 525.85, 16.75 with width 270 and three rollovers.
                        case 7:
                            return "<page number=\"7\"><boxes><box number=\"1\"><location>525.85, 16.75</location><lines><line number=\"1\"><text>Me gusta cantar.</text></line></lines><fontSize>36</fontSize><textColor>0, 0, 0</textColor><width>270</width></box></boxes><rollovers><rollover number=\"1\"><location>553, 278</location><graphicname>pg7microphone</graphicname><audioname>LCQMG_micrófono_esp</audioname></rollover><rollover number=\"2\"><location>174, 180</location><graphicname>pg7shirt</graphicname><audioname>LCQMG_camiseta_esp</audioname></rollover><rollover number=\"3\"><location>218, 461</location><graphicname>pg7skirt</graphicname><audioname>LCQMG_falda_esp</audioname></rollover></rollovers></page>";

                        // (7, 8): the text ends with three periods, and page 9's text follows on.
                        // Box at 10.60, 45.75 with no width and four rollovers.
                        case 8:
                            return "<page number=\"8\"><boxes><box number=\"1\"><location>10.60, 45.75</location><lines><line number=\"1\"><text>Me gusta jugar béisbol...</text></line></lines><fontSize>36</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>71, 405</location><graphicname>pg8baseball</graphicname><audioname>LCQMG_béisbol_esp</audioname></rollover><rollover number=\"2\"><location>551, 24</location><graphicname>pg8bat</graphicname><audioname>LCQMG_bate_esp</audioname></rollover><rollover number=\"3\"><location>634, 173</location><graphicname>pg8catcher</graphicname><audioname>LCQMG_cátcher_esp</audioname></rollover><rollover number=\"4\"><location>307, 59</location><graphicname>pg8sister</graphicname><audioname>LCQMG_hermana_esp</audioname></rollover></rollovers></page>";

                        // (7, 9): box at 329.60, 23.25 with no width and four rollovers.
                        case 9:
                            return "<page number=\"9\"><boxes><box number=\"1\"><location>329.60, 23.25</location><lines><line number=\"1\"><text>Todo el verano.</text></line></lines><fontSize>36</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>239, 115</location><graphicname>pg9pitcher</graphicname><audioname>LCQMG_lanzador_esp</audioname></rollover><rollover number=\"2\"><location>78, 224</location><graphicname>pg9bat</graphicname><audioname>LCQMG_bate_esp</audioname></rollover><rollover number=\"3\"><location>81, 65</location><graphicname>pg9brother</graphicname><audioname>LCQMG_hermano_esp</audioname></rollover><rollover number=\"4\"><location>262, 187</location><graphicname>pg9sister</graphicname><audioname>LCQMG_hermana_esp</audioname></rollover></rollovers></page>";

                        // (7, 10): box at 26.10, 11.25 with no width and four rollovers.
                        case 10:
                            return "<page number=\"10\"><boxes><box number=\"1\"><location>26.10, 11.25</location><lines><line number=\"1\"><text>¿Y a ti, qué es lo que más te gusta?</text></line></lines><fontSize>36</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>150, 215</location><graphicname>pg10brother</graphicname><audioname>LCQMG_hermano_esp</audioname></rollover><rollover number=\"2\"><location>383, 55</location><graphicname>pg10sister</graphicname><audioname>LCQMG_hermana_esp</audioname></rollover><rollover number=\"3\"><location>581, 343</location><graphicname>pg10bat</graphicname><audioname>LCQMG_bate_esp</audioname></rollover><rollover number=\"4\"><location>322, 333</location><graphicname>pg10baseball</graphicname><audioname>LCQMG_béisbol_esp</audioname></rollover></rollovers></page>";

                        // (7, 11): box at 47.15, 20.75 with width 300, the last Book 7 page with a
                        // width element, and three rollovers.
                        case 11:
                            return "<page number=\"11\"><boxes><box number=\"1\"><location>47.15, 20.75</location><lines><line number=\"1\"><text>¿Te gusta el fútbol?</text></line></lines><fontSize>36</fontSize><textColor>0, 0, 0</textColor><width>300</width></box></boxes><rollovers><rollover number=\"1\"><location>326, 28</location><graphicname>pg11soccerball</graphicname><audioname>LCQMG_pelota_de_fútbol_esp</audioname></rollover><rollover number=\"2\"><location>0, 130</location><graphicname>pg11brother</graphicname><audioname>LCQMG_hermano_esp</audioname></rollover><rollover number=\"3\"><location>496, 101</location><graphicname>pg11sister</graphicname><audioname>LCQMG_hermana_esp</audioname></rollover></rollovers></page>";

                        // (7, 12): box at 16.65, 473.80 with no width and three rollovers.
                        case 12:
                            return "<page number=\"12\"><boxes><box number=\"1\"><location>16.65, 473.80</location><lines><line number=\"1\"><text>¿Te gusta la lluvia?</text></line></lines><fontSize>36</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>92, 28</location><graphicname>pg12umbrella</graphicname><audioname>LCQMG_sombrilla_esp</audioname></rollover><rollover number=\"2\"><location>282, 211</location><graphicname>pg12coat</graphicname><audioname>LCQMG_abrigo_esp</audioname></rollover><rollover number=\"3\"><location>346, 24</location><graphicname>pg12hat</graphicname><audioname>LCQMG_gorra_esp</audioname></rollover></rollovers></page>";

                        // (7, 13): the only Book 7 page with a highlightColor, 0, 0, 255. Box at
                        // 60.15, 44.75 with no width and three rollovers.
                        case 13:
                            return "<page number=\"13\"><boxes><box number=\"1\"><location>60.15, 44.75</location><lines><line number=\"1\"><text>¿Te gusta ver películas?</text></line></lines><fontSize>36</fontSize><textColor>0, 0, 0</textColor><highlightColor>0, 0, 255</highlightColor></box></boxes><rollovers><rollover number=\"1\"><location>30, 189</location><graphicname>pg13couch</graphicname><audioname>LCQMG_sillón_esp</audioname></rollover><rollover number=\"2\"><location>295, 370</location><graphicname>pg13popcorn</graphicname><audioname>LCQMG_palomitas_de_maíz_esp</audioname></rollover><rollover number=\"3\"><location>157, 300</location><graphicname>pg13toys</graphicname><audioname>LCQMG_juguetes_esp</audioname></rollover></rollovers></page>";

                        // (7, 14): box at 325.60, 43.75 with no width and four rollovers, two on
                        // the left edge at y 201 and 320.
                        case 14:
                            return "<page number=\"14\"><boxes><box number=\"1\"><location>325.60, 43.75</location><lines><line number=\"1\"><text>¿Te gustan los trenes?</text></line></lines><fontSize>36</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>492, 33</location><graphicname>pg14train</graphicname><audioname>LCQMG_tren_esp</audioname></rollover><rollover number=\"2\"><location>136, 109</location><graphicname>pg14brother</graphicname><audioname>LCQMG_hermano_esp</audioname></rollover><rollover number=\"3\"><location>0, 201</location><graphicname>pg14sister</graphicname><audioname>LCQMG_hermana_esp</audioname></rollover><rollover number=\"4\"><location>0, 320</location><graphicname>pg14fence</graphicname><audioname>LCQMG_cerca_esp</audioname></rollover></rollovers></page>";

                        // (7, 15): the last Book 7 page. Box at 21.60, 15.55 with no width and two
                        // rollovers.
                        case 15:
                            return "<page number=\"15\"><boxes><box number=\"1\"><location>21.60, 15.55</location><lines><line number=\"1\"><text>A mí me gustan todas esas cosas también.</text></line></lines><fontSize>36</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>424, 220</location><graphicname>pg15brother</graphicname><audioname>LCQMG_hermano_esp</audioname></rollover><rollover number=\"2\"><location>198, 64</location><graphicname>pg15sister</graphicname><audioname>LCQMG_hermana_esp</audioname></rollover></rollovers></page>";
                    }
                    // Reached for Book 7 pages outside 1 to 15, such as (7, 16). The method then
                    // returns string.Empty.
                    break;

                #endregion

                #region Book8

                // Book 8 covers pages 1 to 10 at fontSize 42 with no highlightColor. textColor is
                // 0, 0, 0 except 255, 255, 255 on page 10, and pages 1, 7 and 10 lack a width.
                // Rollover counts run from two to seven, and audio names start with UHN_. Some
                // graphic names carry a page prefix and others are bare words such as blanket or
                // crib.
                case 8:
                    switch (page)
                    {
                        // (8, 1): box at 120.75, 45.50 with no width. Three rollovers use the
                        // graphic names page1Girl, blanket and diapers.
                        case 1:
                            return "<page number=\"1\"><boxes><box number=\"1\"><location>120.75, 45.50</location><lines><line number=\"1\"><text>¡Todo está de cabeza!</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>308, 125</location><graphicname>page1Girl</graphicname><audioname>UHN_niña_esp</audioname></rollover><rollover number=\"2\"><location>12, 0</location><graphicname>blanket</graphicname><audioname>UHN_cobija_esp</audioname></rollover><rollover number=\"3\"><location>119, 475</location><graphicname>diapers</graphicname><audioname>UHN_pañales_esp</audioname></rollover></rollovers></page>";

                        // (8, 2): box at 230.60, 16.85 with width 500 and three rollovers, the
                        // first at 0, 171.
                        case 2:
                            return "<page number=\"2\"><boxes><box number=\"1\"><location>230.60, 16.85</location><lines><line number=\"1\"><text>¡Tengo un hermanito nuevo!</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor><width>500</width></box></boxes><rollovers><rollover number=\"1\"><location>0, 171</location><graphicname>page2Crib</graphicname><audioname>UHN_cuna_esp</audioname></rollover><rollover number=\"2\"><location>16, 217</location><graphicname>page2arms</graphicname><audioname>UHN_brazos_esp</audioname></rollover><rollover number=\"3\"><location>425, 309</location><graphicname>page2toy</graphicname><audioname>UHN_juguete_esp</audioname></rollover></rollovers></page>";

                        // (8, 3): box at 375.60, 27.35 with width 345 and seven rollovers, the
                        // most in Book 8.
                        case 3:
                            return "<page number=\"3\"><boxes><box number=\"1\"><location>375.60, 27.35</location><lines><line number=\"1\"><text>A veces me dan ganas de jugar.</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor><width>345</width></box></boxes><rollovers><rollover number=\"1\"><location>359, 191</location><graphicname>page3toy</graphicname><audioname>UHN_juguete_esp</audioname></rollover><rollover number=\"2\"><location>390, 340</location><graphicname>page3face</graphicname><audioname>UHN_cara_esp</audioname></rollover><rollover number=\"3\"><location>372, 296</location><graphicname>hands</graphicname><audioname>UHN_manos_esp</audioname></rollover><rollover number=\"4\"><location>222, 69</location><graphicname>page3mom</graphicname><audioname>UHN_mamá_esp</audioname></rollover><rollover number=\"5\"><location>61, 33</location><graphicname>page3dad</graphicname><audioname>UHN_papá_esp</audioname></rollover><rollover number=\"6\"><location>178, 249</location><graphicname>crib</graphicname><audioname>UHN_cuna_esp</audioname></rollover><rollover number=\"7\"><location>292, 379</location><graphicname>dress</graphicname><audioname>UHN_vestido_esp</audioname></rollover></rollovers></page>";

                        // (8, 4): box at 420.60, 27.35, the same y as page 3, with width 250 and
                        // four rollovers.
                        case 4:
                            return "<page number=\"4\"><boxes><box number=\"1\"><location>420.60, 27.35</location><lines><line number=\"1\"><text>A veces me siento triste.</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor><width>250</width></box></boxes><rollovers><rollover number=\"1\"><location>63, 128</location><graphicname>Shirt</graphicname><audioname>UHN_camisa_esp</audioname></rollover><rollover number=\"2\"><location>270, 418</location><graphicname>pants</graphicname><audioname>UHN_pantalones</audioname></rollover><rollover number=\"3\"><location>507, 309</location><graphicname>hair</graphicname><audioname>UHN_cabello_esp</audioname></rollover><rollover number=\"4\"><location>510, 465</location><graphicname>page4toy</graphicname><audioname>UHN_juguete_esp</audioname></rollover></rollovers></page>";

                        // (8, 5): box at 503.60, 57.35 with width 300 and five rollovers.
                        case 5:
                            return "<page number=\"5\"><boxes><box number=\"1\"><location>503.60, 57.35</location><lines><line number=\"1\"><text>A veces me siento feliz.</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor><width>300</width></box></boxes><rollovers><rollover number=\"1\"><location>293, 228</location><graphicname>Glasses</graphicname><audioname>UHN_lentes_esp</audioname></rollover><rollover number=\"2\"><location>140, 300</location><graphicname>mouth</graphicname><audioname>UHN_boca_esp</audioname></rollover><rollover number=\"3\"><location>0, 404</location><graphicname>page5book</graphicname><audioname>UHN_libro_esp</audioname></rollover><rollover number=\"4\"><location>67, 248</location><graphicname>Ear</graphicname><audioname>UHN_oreja_esp</audioname></rollover><rollover number=\"5\"><location>459, 495</location><graphicname>fingers</graphicname><audioname>UHN_dedos_esp</audioname></rollover></rollovers></page>";

                        // (8, 6): box at 401.60, 57.35, the same y as page 5, with width 300 and
                        // six rollovers, one at x 721.
                        case 6:
                            return "<page number=\"6\"><boxes><box number=\"1\"><location>401.60, 57.35</location><lines><line number=\"1\"><text>A veces me siento mal.</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor><width>300</width></box></boxes><rollovers><rollover number=\"1\"><location>29, 208</location><graphicname>page6Baby</graphicname><audioname>UHN_bebé_esp</audioname></rollover><rollover number=\"2\"><location>192, 178</location><graphicname>page6chair</graphicname><audioname>UHN_silla_esp</audioname></rollover><rollover number=\"3\"><location>601, 358</location><graphicname>book</graphicname><audioname>UHN_libro_esp</audioname></rollover><rollover number=\"4\"><location>123, 61</location><graphicname>head</graphicname><audioname>UHN_cabeza_esp</audioname></rollover><rollover number=\"5\"><location>721, 281</location><graphicname>arm</graphicname><audioname>UHN_brazo_esp</audioname></rollover><rollover number=\"6\"><location>246, 296</location><graphicname>hand</graphicname><audioname>UHN_mano_esp</audioname></rollover></rollovers></page>";

                        // (8, 7): box at 95.65, 31.35 with no width and four rollovers.
                        case 7:
                            return "<page number=\"7\"><boxes><box number=\"1\"><location>95.65, 31.35</location><lines><line number=\"1\"><text>A veces soy amable.</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>64, 391</location><graphicname>page7Baby</graphicname><audioname>UHN_bebé_esp</audioname></rollover><rollover number=\"2\"><location>331, 186</location><graphicname>toy</graphicname><audioname>UHN_juguete_esp</audioname></rollover><rollover number=\"3\"><location>455, 71</location><graphicname>page7sister</graphicname><audioname>UHN_hermana_esp</audioname></rollover><rollover number=\"4\"><location>55, 157</location><graphicname>page7mom</graphicname><audioname>UHN_mamá_esp</audioname></rollover></rollovers></page>";

                        // (8, 8): box at 63.65, 28.95 with width 500 and five rollovers, one at 0,
                        // 222.
                        case 8:
                            return "<page number=\"8\"><boxes><box number=\"1\"><location>63.65, 28.95</location><lines><line number=\"1\"><text>A veces me siento molesta.</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor><width>500</width></box></boxes><rollovers><rollover number=\"1\"><location>256, 437</location><graphicname>Bottle</graphicname><audioname>UHN_biberón_esp</audioname></rollover><rollover number=\"2\"><location>486, 393</location><graphicname>arms</graphicname><audioname>UHN_brazos_esp</audioname></rollover><rollover number=\"3\"><location>568, 144</location><graphicname>Face</graphicname><audioname>UHN_cara_esp</audioname></rollover><rollover number=\"4\"><location>0, 222</location><graphicname>chair</graphicname><audioname>UHN_silla_esp</audioname></rollover><rollover number=\"5\"><location>44, 172</location><graphicname>page8mom</graphicname><audioname>UHN_mamá_esp</audioname></rollover></rollovers></page>";

                        // (8, 9): the text ends with a comma, and page 10's text completes the
                        // sentence. Box at 5.55, 15.85 with width 745, the widest in Book 8, and
                        // four rollovers.
                        case 9:
                            return "<page number=\"9\"><boxes><box number=\"1\"><location>5.55, 15.85</location><lines><line number=\"1\"><text>Pero cuando cargo a mi hermanito,</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor><width>745</width></box></boxes><rollovers><rollover number=\"1\"><location>152, 408</location><graphicname>page9baby</graphicname><audioname>UHN_bebé_esp</audioname></rollover><rollover number=\"2\"><location>0, 78</location><graphicname>dad</graphicname><audioname>UHN_papá_esp</audioname></rollover><rollover number=\"3\"><location>303, 82</location><graphicname>mom</graphicname><audioname>UHN_mamá_esp</audioname></rollover><rollover number=\"4\"><location>271, 276</location><graphicname>sister</graphicname><audioname>UHN_hermana_esp</audioname></rollover></rollovers></page>";

                        // (8, 10): textColor 255, 255, 255 and no width. Box at 47.35, 27.95 with
                        // two rollovers.
                        case 10:
                            return "<page number=\"10\"><boxes><box number=\"1\"><location>47.35, 27.95</location><lines><line number=\"1\"><text>me siento muy contenta.</text></line></lines><fontSize>42</fontSize><textColor>255, 255, 255</textColor></box></boxes><rollovers><rollover number=\"1\"><location>57, 278</location><graphicname>baby</graphicname><audioname>UHN_bebé_esp</audioname></rollover><rollover number=\"2\"><location>455, 6</location><graphicname>girl</graphicname><audioname>UHN_niña</audioname></rollover></rollovers></page>";

                    }
                    break;

                #endregion

                #region Book9

                // Book 9 covers pages 1 to 14 at fontSize 42 with textColor 0, 0, 0 and no
                // highlightColor. Only pages 1, 6, 13 and 14 give a width. For pages 1 to 12, each
                // question opened on an odd page is closed by the question mark on the next even
                // page. Graphic names follow an animal_part pattern, and audio names start with
                // QPS_.
                case 9:
                    switch (page)
                    {
                        // (9, 1): box at 48.35, 143.05 with width 500 and three rollovers with
                        // horse_ graphics.
                        case 1:
                            return "<page number=\"1\"><boxes><box number=\"1\"><location>48.35, 143.05</location><lines><line number=\"1\"><text>¿Qué pasaría si un caballo...</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor><width>500</width></box></boxes><rollovers><rollover number=\"1\"><location>547, 255</location><graphicname>horse_eyes</graphicname><audioname>QPS_ojos_esp</audioname></rollover><rollover number=\"2\"><location>658, 342</location><graphicname>horse_nose</graphicname><audioname>QPS_nariz_esp</audioname></rollover><rollover number=\"3\"><location>137, 490</location><graphicname>horse_saddle</graphicname><audioname>QPS_silla_de_montar_esp</audioname></rollover></rollovers></page>";

                        // (9, 2): ends the question begun on page 1. Box at 107.30, 39.00 with no
                        // width and three rollovers, the first at 0, 110.
                        case 2:
                            return "<page number=\"2\"><boxes><box number=\"1\"><location>107.30, 39.00</location><lines><line number=\"1\"><text>tuviera nariz de elefante?</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>0, 110</location><graphicname>elephant_elephant</graphicname><audioname>QPS_elefante_esp</audioname></rollover><rollover number=\"2\"><location>189, 182</location><graphicname>elephant_horse</graphicname><audioname>QPS_caballo_esp</audioname></rollover><rollover number=\"3\"><location>408, 241</location><graphicname>elephant_trunk</graphicname><audioname>QPS_trompo_esp</audioname></rollover></rollovers></page>";

                        // (9, 3): box at 142.35, 24.65 with no width and four rollovers with cow_
                        // graphics.
                        case 3:
                            return "<page number=\"3\"><boxes><box number=\"1\"><location>142.35, 24.65</location><lines><line number=\"1\"><text>¿Qué pasaría si una vaca...</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>18, 52</location><graphicname>cow_horns</graphicname><audioname>QPS_cuernos_esp</audioname></rollover><rollover number=\"2\"><location>202, 215</location><graphicname>cow_ears</graphicname><audioname>QPS_orejas_esp</audioname></rollover><rollover number=\"3\"><location>357, 258</location><graphicname>cow_eyes</graphicname><audioname>QPS_ojos_esp</audioname></rollover><rollover number=\"4\"><location>119, 383</location><graphicname>cow_tail</graphicname><audioname>QPS_cola_esp</audioname></rollover></rollovers></page>";

                        // (9, 4): box low at 67.35, 486.00 with no width and four rollovers with
                        // lizard_ graphics.
                        case 4:
                            return "<page number=\"4\"><boxes><box number=\"1\"><location>67.35, 486.00</location><lines><line number=\"1\"><text>tuviera patas de lagartija?</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>49, 13</location><graphicname>lizard_cow</graphicname><audioname>QPS_vaca_esp</audioname></rollover><rollover number=\"2\"><location>631, 343</location><graphicname>lizard_lizard</graphicname><audioname>QPS_lagartija_esp</audioname></rollover><rollover number=\"3\"><location>4, 318</location><graphicname>lizard_feet</graphicname><audioname>QPS_patas_esp</audioname></rollover><rollover number=\"4\"><location>49, 149</location><graphicname>lizard_tail</graphicname><audioname>QPS_cola_esp</audioname></rollover></rollovers></page>";

                        // (9, 5): box at 21.35, 29.00 with no width and three rollovers with dog_
                        // graphics.
                        case 5:
                            return "<page number=\"5\"><boxes><box number=\"1\"><location>21.35, 29.00</location><lines><line number=\"1\"><text>¿Qué pasaría si un perro...</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>347, 18</location><graphicname>dog_dog</graphicname><audioname>QPS_perro_esp</audioname></rollover><rollover number=\"2\"><location>130, 306</location><graphicname>dog_boat</graphicname><audioname>QPS_lancha_esp</audioname></rollover><rollover number=\"3\"><location>66, 189</location><graphicname>dog_pole</graphicname><audioname>QPS_caña_de_pescar_esp</audioname></rollover></rollovers></page>";

                        // (9, 6): box at 440.25, 24.00 with width 300 and three rollovers with
                        // fish_ graphics.
                        case 6:
                            return "<page number=\"6\"><boxes><box number=\"1\"><location>440.25, 24.00</location><lines><line number=\"1\"><text>tuviera cola de pescado?</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor><width>300</width></box></boxes><rollovers><rollover number=\"1\"><location>586, 284</location><graphicname>fish_fish</graphicname><audioname>QPS_pez_esp</audioname></rollover><rollover number=\"2\"><location>98, 22</location><graphicname>fish_fin</graphicname><audioname>QPS_aleta_esp</audioname></rollover><rollover number=\"3\"><location>273, 111</location><graphicname>fish_dog</graphicname><audioname>QPS_perro_esp</audioname></rollover></rollovers></page>";

                        // (9, 7): box at 31.35, 35.00 with no width and three rollovers with pig_
                        // graphics, the first and third one unit apart in y (33 and 32).
                        case 7:
                            return "<page number=\"7\"><boxes><box number=\"1\"><location>31.35, 35.00</location><lines><line number=\"1\"><text>¿Qué pasaría si un puerquito...</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>223, 33</location><graphicname>pig_pig</graphicname><audioname>QPS_puerquito_esp</audioname></rollover><rollover number=\"2\"><location>222, 473</location><graphicname>pig_tail</graphicname><audioname>QPS_cola_esp</audioname></rollover><rollover number=\"3\"><location>257, 32</location><graphicname>pig_ears</graphicname><audioname>QPS_orejas_esp</audioname></rollover></rollovers></page>";

                        // (9, 8): box at 50.25, 525.95 with no width and four rollovers with bear_
                        // graphics, one at 0, 299.
                        case 8:
                            return "<page number=\"8\"><boxes><box number=\"1\"><location>50.25, 525.95</location><lines><line number=\"1\"><text>tuviera garras de oso?</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>677, 268</location><graphicname>bear_bear</graphicname><audioname>QPS_oso_esp</audioname></rollover><rollover number=\"2\"><location>63, 324</location><graphicname>bear_bowl</graphicname><audioname>QPS_Tazón_esp</audioname></rollover><rollover number=\"3\"><location>286, 30</location><graphicname>bear_pig</graphicname><audioname>QPS_puerquito_esp</audioname></rollover><rollover number=\"4\"><location>0, 299</location><graphicname>bear_fire</graphicname><audioname>QPS_fuego_esp</audioname></rollover></rollovers></page>";

                        // (9, 9): box at 68.35, 65.00 with no width and four rollovers with bird_
                        // graphics.
                        case 9:
                            return "<page number=\"9\"><boxes><box number=\"1\"><location>68.35, 65.00</location><lines><line number=\"1\"><text>¿Qué pasaría si un pájaro...</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>318, 167</location><graphicname>bird_beak</graphicname><audioname>QPS_pico_esp</audioname></rollover><rollover number=\"2\"><location>4, 375</location><graphicname>bird_rocks</graphicname><audioname>QPS_rocas_esp</audioname></rollover><rollover number=\"3\"><location>500, 230</location><graphicname>bird_wing</graphicname><audioname>QPS_ala_esp</audioname></rollover><rollover number=\"4\"><location>587, 277</location><graphicname>bird_tail</graphicname><audioname>QPS_cola_esp</audioname></rollover></rollovers></page>";

                        // (9, 10): box at 38.25, 39.00 with no width and three rollovers with
                        // crocodile_ graphics, one at y 0.
                        case 10:
                            return "<page number=\"10\"><boxes><box number=\"1\"><location>38.25, 39.00</location><lines><line number=\"1\"><text>tuviera dientes de cocodrilo?</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>273, 219</location><graphicname>crocodile_teeth</graphicname><audioname>QPS_dientes_esp</audioname></rollover><rollover number=\"2\"><location>85, 480</location><graphicname>crocodile_croc</graphicname><audioname>QPS_cocodrilo_esp</audioname></rollover><rollover number=\"3\"><location>39, 0</location><graphicname>crocodile_trees</graphicname><audioname>QPS_árboles_esp</audioname></rollover></rollovers></page>";

                        // (9, 11): box at 61.35, 64.00 with no width and four rollovers with duck_
                        // graphics.
                        case 11:
                            return "<page number=\"11\"><boxes><box number=\"1\"><location>61.35, 64.00</location><lines><line number=\"1\"><text>¿Qué pasaría si un pato...</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>277, 165</location><graphicname>duck_duck</graphicname><audioname>QPS_pato_esp</audioname></rollover><rollover number=\"2\"><location>55, 416</location><graphicname>duck_grass</graphicname><audioname>QPS_hierba_esp</audioname></rollover><rollover number=\"3\"><location>385, 230</location><graphicname>duck_beak</graphicname><audioname>QPS_pico_esp</audioname></rollover><rollover number=\"4\"><location>316, 401</location><graphicname>duck_wing</graphicname><audioname>QPS_ala_esp</audioname></rollover></rollovers></page>";

                        // (9, 12): box at 308.20, 48.00 with no width and four rollovers with
                        // tiger_ graphics; this page closes the last two-page question.
                        case 12:
                            return "<page number=\"12\"><boxes><box number=\"1\"><location>308.20, 48.00</location><lines><line number=\"1\"><text>tuviera patas de tigre?</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>106, 46</location><graphicname>tiger_duck</graphicname><audioname>QPS_pato_esp</audioname></rollover><rollover number=\"2\"><location>0, 315</location><graphicname>tiger_prints</graphicname><audioname>QPS_huellas_esp</audioname></rollover><rollover number=\"3\"><location>321, 345</location><graphicname>tiger_book</graphicname><audioname>QPS_libro_esp</audioname></rollover><rollover number=\"4\"><location>563, 158</location><graphicname>tiger_hat</graphicname><audioname>QPS_sombrero_esp</audioname></rollover></rollovers></page>";

                        // (9, 13): one complete question in a box 700 wide starting at 0.35,
                        // 20.00, with six rollovers using grew_ graphics.
                        case 13:
                            return "<page number=\"13\"><boxes><box number=\"1\"><location>0.35, 20.00</location><lines><line number=\"1\"><text>¿Qué pasaría si estos animales crecieran muchísimo?</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor><width>700</width></box></boxes><rollovers><rollover number=\"1\"><location>315, 213</location><graphicname>grew_horse</graphicname><audioname>QPS_caballo_esp</audioname></rollover><rollover number=\"2\"><location>0, 330</location><graphicname>grew_cow</graphicname><audioname>QPS_vaca_esp</audioname></rollover><rollover number=\"3\"><location>503, 226</location><graphicname>grew_dog</graphicname><audioname>QPS_perro_esp</audioname></rollover><rollover number=\"4\"><location>173, 372</location><graphicname>grew_pig</graphicname><audioname>QPS_puerquito_esp</audioname></rollover><rollover number=\"5\"><location>559, 63</location><graphicname>grew_bird</graphicname><audioname>QPS_pájaro_esp</audioname></rollover><rollover number=\"6\"><location>23, 214</location><graphicname>grew_duck</graphicname><audioname>QPS_pato_esp</audioname></rollover></rollovers></page>";

                        // (9, 14): the text keeps two consecutive spaces between its sentences
                        // exactly as written. Box at 47.35, 37.65 with width 500 and seven
                        // rollovers using see_ graphics, the most in Book 9.
                        case 14:
                            return "<page number=\"14\"><boxes><box number=\"1\"><location>47.35, 37.65</location><lines><line number=\"1\"><text>A mí me gustaría verlos.  ¿Y a tí?</text></line></lines><fontSize>42</fontSize><textColor>0, 0, 0</textColor><width>500</width></box></boxes><rollovers><rollover number=\"1\"><location>633, 227</location><graphicname>see_horse</graphicname><audioname>QPS_caballo_esp</audioname></rollover><rollover number=\"2\"><location>0, 309</location><graphicname>see_cow</graphicname><audioname>QPS_vaca_esp</audioname></rollover><rollover number=\"3\"><location>576, 384</location><graphicname>see_dog</graphicname><audioname>QPS_perro_esp</audioname></rollover><rollover number=\"4\"><location>197, 320</location><graphicname>see_pig</graphicname><audioname>QPS_puerquito_esp</audioname></rollover><rollover number=\"5\"><location>600, 52</location><graphicname>see_bird</graphicname><audioname>QPS_pájaro_esp</audioname></rollover><rollover number=\"6\"><location>63, 188</location><graphicname>see_duck</graphicname><audioname>QPS_pato_esp</audioname></rollover><rollover number=\"7\"><location>355, 106</location><graphicname>see_boy</graphicname><audioname>QPS_niño_esp</audioname></rollover></rollovers></page>";
                    }
                    break;

                #endregion

                #region Book10

                // Book 10 covers pages 1 to 11 at fontSize 38 with no highlightColor. textColor is
                // 255, 255, 255 on pages 1, 5, 6 and 10 and 0, 0, 0 elsewhere. Pages 2, 3, 4, 5
                // and 8 have no width. Each page has three to five rollovers, graphic names end in
                // _ro, and audio names start with EDVDN_.
                case 10:
                    switch (page)
                    {
                        // (10, 1): textColor 255, 255, 255 and width 800, the largest width
                        // anywhere in this method. Box at 38.60, 13.20 with five rollovers.
                        case 1:
                            return "<page number=\"1\"><boxes><box number=\"1\"><location>38.60, 13.20</location><lines><line number=\"1\"><text>El dragón está listo para una nueva aventura.</text></line></lines><fontSize>38</fontSize><textColor>255, 255, 255</textColor><width>800</width></box></boxes><rollovers><rollover number=\"1\"><location>258, 340</location><graphicname>tooth_ro</graphicname><audioname>EDVDN_diente_esp</audioname></rollover><rollover number=\"2\"><location>662, 0</location><graphicname>vine_ro</graphicname><audioname>EDVDN_enredadera_esp</audioname></rollover><rollover number=\"3\"><location>203, 79</location><graphicname>horn_ro</graphicname><audioname>EDVDN_cuernos_esp</audioname></rollover><rollover number=\"4\"><location>644, 241</location><graphicname>wing_ro</graphicname><audioname>EDVDN_ala_esp</audioname></rollover><rollover number=\"5\"><location>294, 407</location><graphicname>chin_ro</graphicname><audioname>EDVDN_barbilla_esp</audioname></rollover></rollovers></page>";

                        // (10, 2): box at 86.20, 32.20 with no width and five rollovers, two
                        // touching an edge (0, 94 and 43, 0).
                        case 2:
                            return "<page number=\"2\"><boxes><box number=\"1\"><location>86.20, 32.20</location><lines><line number=\"1\"><text>El dragón vuela por los árboles.</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>366, 247</location><graphicname>belly_ro</graphicname><audioname>EDVDN_barriga_esp</audioname></rollover><rollover number=\"2\"><location>0, 94</location><graphicname>pine_trees_ro</graphicname><audioname>EDVDN_pinos_esp</audioname></rollover><rollover number=\"3\"><location>43, 0</location><graphicname>clouds_pg2_ro</graphicname><audioname>EDVDN_nubes_esp</audioname></rollover><rollover number=\"4\"><location>76, 274</location><graphicname>bushes_ro</graphicname><audioname>EDVDN_arbustos_esp</audioname></rollover><rollover number=\"5\"><location>287, 117</location><graphicname>wings_ro</graphicname><audioname>EDVDN_alas_esp</audioname></rollover></rollovers></page>";

                        // (10, 3): box at 54.65, 30.25 with no width and three rollovers.
                        case 3:
                            return "<page number=\"3\"><boxes><box number=\"1\"><location>54.65, 30.25</location><lines><line number=\"1\"><text>Vuela por el cielo.</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>60, 329</location><graphicname>pelicans_ro</graphicname><audioname>EDVDN_pelícanos_esp</audioname></rollover><rollover number=\"2\"><location>0, 511</location><graphicname>swamp_ro</graphicname><audioname>EDVDN_pantano_esp</audioname></rollover><rollover number=\"3\"><location>79, 81</location><graphicname>dragon_ro</graphicname><audioname>EDVDN_dragón_esp</audioname></rollover></rollovers></page>";

                        // (10, 4): box low at 165.20, 531.25 with no width and five rollovers, the
                        // fourth at 0, 0.
                        case 4:
                            return "<page number=\"4\"><boxes><box number=\"1\"><location>165.20, 531.25</location><lines><line number=\"1\"><text>Vuela muy alto en las nubes.</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>628, 313</location><graphicname>castle1_ro</graphicname><audioname>EDVDN_castillo_esp</audioname></rollover><rollover number=\"2\"><location>244, 138</location><graphicname>wing1_ro</graphicname><audioname>EDVDN_ala_esp</audioname></rollover><rollover number=\"3\"><location>224, 105</location><graphicname>neck_ro</graphicname><audioname>EDVDN_cuello_esp</audioname></rollover><rollover number=\"4\"><location>0, 0</location><graphicname>clouds_pg4_ro</graphicname><audioname>EDVDN_nubes_esp</audioname></rollover><rollover number=\"5\"><location>0, 442</location><graphicname>shadow_ro</graphicname><audioname>EDVDN_sombra_esp</audioname></rollover></rollovers></page>";

                        // (10, 5): textColor 255, 255, 255 with no width. Box at 63.60, 43.75 with
                        // three rollovers.
                        case 5:
                            return "<page number=\"5\"><boxes><box number=\"1\"><location>63.60, 43.75</location><lines><line number=\"1\"><text>¡Uy! ¡Esas nubes se ven muy obscuras!</text></line></lines><fontSize>38</fontSize><textColor>255, 255, 255</textColor></box></boxes><rollovers><rollover number=\"1\"><location>439, 378</location><graphicname>tail_ro</graphicname><audioname>EDVDN_cola_esp</audioname></rollover><rollover number=\"2\"><location>242, 155</location><graphicname>head_ro</graphicname><audioname>EDVDN_cabeza_esp</audioname></rollover><rollover number=\"3\"><location>350, 364</location><graphicname>leg_ro</graphicname><audioname>EDVDN_pierna_esp</audioname></rollover></rollovers></page>";

                        // (10, 6): textColor 255, 255, 255 with width 400 at 17.60, 441.25, and
                        // five rollovers, the first at 603, 0.
                        case 6:
                            return "<page number=\"6\"><boxes><box number=\"1\"><location>17.60, 441.25</location><lines><line number=\"1\"><text>Se ven relámpagos. Se oyen fuertes truenos.</text></line></lines><fontSize>38</fontSize><textColor>255, 255, 255</textColor><width>400</width></box></boxes><rollovers><rollover number=\"1\"><location>603, 0</location><graphicname>lightning_ro</graphicname><audioname>EDVDN_relámpago_esp</audioname></rollover><rollover number=\"2\"><location>299, 181</location><graphicname>eyes_ro</graphicname><audioname>EDVDN_ojos_esp</audioname></rollover><rollover number=\"3\"><location>160, 27</location><graphicname>horns_ro</graphicname><audioname>EDVDN_cuernos_esp</audioname></rollover><rollover number=\"4\"><location>335, 255</location><graphicname>nose_ro</graphicname><audioname>EDVDN_nariz_esp</audioname></rollover><rollover number=\"5\"><location>248, 335</location><graphicname>scales_ro</graphicname><audioname>EDVDN_escamas_esp</audioname></rollover></rollovers></page>";

                        // (10, 7): box at 41.55, 383.25 with width 350 and three rollovers.
                        case 7:
                            return "<page number=\"7\"><boxes><box number=\"1\"><location>41.55, 383.25</location><lines><line number=\"1\"><text>Cae granizo de las nubes.</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor><width>350</width></box></boxes><rollovers><rollover number=\"1\"><location>32, 7</location><graphicname>hail_ro</graphicname><audioname>EDVDN_granizo_esp</audioname></rollover><rollover number=\"2\"><location>283, 253</location><graphicname>claws_ro</graphicname><audioname>EDVDN_garras_esp</audioname></rollover><rollover number=\"3\"><location>230, 221</location><graphicname>arm_ro</graphicname><audioname>EDVDN_brazo_esp</audioname></rollover></rollovers></page>";

                        // (10, 8): box at 1.30, 528.25 with no width and four rollovers, one at 0,
                        // 402.
                        case 8:
                            return "<page number=\"8\"><boxes><box number=\"1\"><location>1.30, 528.25</location><lines><line number=\"1\"><text>El dragón tiene frío. ¡Sus alas se congelan!</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>285, 264</location><graphicname>ice_ro</graphicname><audioname>EDVDN_hielo_esp</audioname></rollover><rollover number=\"2\"><location>0, 402</location><graphicname>clouds_ro</graphicname><audioname>EDVDN_nubes_esp</audioname></rollover><rollover number=\"3\"><location>223, 138</location><graphicname>wing2_ro</graphicname><audioname>EDVDN_ala_esp</audioname></rollover><rollover number=\"4\"><location>419, 131</location><graphicname>face_ro</graphicname><audioname>EDVDN_cara_esp</audioname></rollover></rollovers></page>";

                        // (10, 9): box at 45.10, 456.55 with width 700 and three rollovers, one at
                        // 0, 528.
                        case 9:
                            return "<page number=\"9\"><boxes><box number=\"1\"><location>45.10, 456.55</location><lines><line number=\"1\"><text>El dragón empieza a caer, y cae más y más.</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor><width>700</width></box></boxes><rollovers><rollover number=\"1\"><location>282, 64</location><graphicname>hole_ro</graphicname><audioname>EDVDN_hoyo_esp</audioname></rollover><rollover number=\"2\"><location>0, 528</location><graphicname>ground_ro</graphicname><audioname>EDVDN_suelo_esp</audioname></rollover><rollover number=\"3\"><location>296, 84</location><graphicname>dragon1_ro</graphicname><audioname>EDVDN_dragón_esp</audioname></rollover></rollovers></page>";

                        // (10, 10): textColor 255, 255, 255 with width 500 at 16.20, 31.25, and
                        // three rollovers.
                        case 10:
                            return "<page number=\"10\"><boxes><box number=\"1\"><location>16.20, 31.25</location><lines><line number=\"1\"><text>Pero rapidamente echa fuego por su boca y el fuego derrite el hielo.</text></line></lines><fontSize>38</fontSize><textColor>255, 255, 255</textColor><width>500</width></box></boxes><rollovers><rollover number=\"1\"><location>0, 328</location><graphicname>ice2_ro</graphicname><audioname>EDVDN_hielo_esp</audioname></rollover><rollover number=\"2\"><location>235, 277</location><graphicname>claws1_ro</graphicname><audioname>EDVDN_garras_esp</audioname></rollover><rollover number=\"3\"><location>82, 236</location><graphicname>fire_ro</graphicname><audioname>EDVDN_fuego_esp</audioname></rollover></rollovers></page>";

                        // (10, 11): box at 439.20, 44.25 with width 350 and four rollovers, all at
                        // x 0 or 7.
                        case 11:
                            return "<page number=\"11\"><boxes><box number=\"1\"><location>439.20, 44.25</location><lines><line number=\"1\"><text>¡Mira! El dragón vuela de nuevo.</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor><width>350</width></box></boxes><rollovers><rollover number=\"1\"><location>0, 279</location><graphicname>cliff_ro</graphicname><audioname>EDVDN_precipicio_esp</audioname></rollover><rollover number=\"2\"><location>7, 232</location><graphicname>sheep_ro</graphicname><audioname>EDVDN_ovejas_esp</audioname></rollover><rollover number=\"3\"><location>0, 98</location><graphicname>castle_ro</graphicname><audioname>EDVDN_castillo_esp</audioname></rollover><rollover number=\"4\"><location>0, 474</location><graphicname>ocean_ro</graphicname><audioname>EDVDN_océano_esp</audioname></rollover></rollovers></page>";
                    }
                    break;

                #endregion

                #region Book11

                // Book 11 covers pages 1 to 11 at fontSize 38 with no highlightColor. textColor is
                // 0, 0, 0 except 255, 255, 255 on page 11, and only pages 3 and 8 lack a width.
                // Each page has four to seven rollovers, most graphic names are bare words, and
                // audio names start with EPDL_.
                case 11:
                    switch (page)
                    {
                        // (11, 1): box at 208.60, 33.20 with width 500 and four rollovers, one at
                        // 10, 0.
                        case 1:
                            return "<page number=\"1\"><boxes><box number=\"1\"><location>208.60, 33.20</location><lines><line number=\"1\"><text>¡Bienvenidos a nuestro campamento!</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor><width>500</width></box></boxes><rollovers><rollover number=\"1\"><location>34, 91</location><graphicname>Sign</graphicname><audioname>EPDL_letrero_esp</audioname></rollover><rollover number=\"2\"><location>10, 0</location><graphicname>branch</graphicname><audioname>EPDL_rama_esp</audioname></rollover><rollover number=\"3\"><location>532, 241</location><graphicname>palm</graphicname><audioname>EPDL_palma_esp</audioname></rollover><rollover number=\"4\"><location>128, 14</location><graphicname>woodpecker</graphicname><audioname>EPDL_pájaro_carpintero_esp</audioname></rollover></rollovers></page>";

                        // (11, 2): box at 20.20, 42.20 with width 300 and five rollovers.
                        case 2:
                            return "<page number=\"2\"><boxes><box number=\"1\"><location>20.20, 42.20</location><lines><line number=\"1\"><text>Nos trepamos a los árboles y jugamos en el lago.</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor><width>300</width></box></boxes><rollovers><rollover number=\"1\"><location>600, 342</location><graphicname>mushrooms</graphicname><audioname>EPDL_hongos_esp</audioname></rollover><rollover number=\"2\"><location>45, 437</location><graphicname>frog</graphicname><audioname>EPDL_rana_esp</audioname></rollover><rollover number=\"3\"><location>434, 142</location><graphicname>spots</graphicname><audioname>EPDL_manchas_esp</audioname></rollover><rollover number=\"4\"><location>696, 209</location><graphicname>spider</graphicname><audioname>EPDL_araña_esp</audioname></rollover><rollover number=\"5\"><location>502, 400</location><graphicname>root</graphicname><audioname>EPDL_raíz_esp</audioname></rollover></rollovers></page>";

                        // (11, 3): box at 54.65, 30.25, the same location as Book 10 page 3, with
                        // no width and five rollovers.
                        case 3:
                            return "<page number=\"3\"><boxes><box number=\"1\"><location>54.65, 30.25</location><lines><line number=\"1\"><text>Nadamos en el río.</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>179, 187</location><graphicname>inner_tube</graphicname><audioname>EPDL_tuba_salvavidas_esp</audioname></rollover><rollover number=\"2\"><location>444, 320</location><graphicname>bubbles</graphicname><audioname>EPDL_burbuja_esp</audioname></rollover><rollover number=\"3\"><location>589, 242</location><graphicname>wave</graphicname><audioname>EPDL_ola_esp</audioname></rollover><rollover number=\"4\"><location>378, 271</location><graphicname>patch</graphicname><audioname>EPDL_parche_esp</audioname></rollover><rollover number=\"5\"><location>228, 203</location><graphicname>life_jacket</graphicname><audioname>EPDL_chaleco_salvavidas_esp</audioname></rollover></rollovers></page>";

                        // (11, 4): box at 470.20, 51.25 with width 350 and five rollovers, two
                        // touching an edge (63, 0 and 0, 348).
                        case 4:
                            return "<page number=\"4\"><boxes><box number=\"1\"><location>470.20, 51.25</location><lines><line number=\"1\"><text>Y volamos papalotes en el cielo.</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor><width>350</width></box></boxes><rollovers><rollover number=\"1\"><location>63, 0</location><graphicname>Carrot</graphicname><audioname>EPDL_zanahoria_esp</audioname></rollover><rollover number=\"2\"><location>106, 330</location><graphicname>snake</graphicname><audioname>EPDL_vibora_esp</audioname></rollover><rollover number=\"3\"><location>645, 304</location><graphicname>stump</graphicname><audioname>EPDL_tronco_esp</audioname></rollover><rollover number=\"4\"><location>220, 209</location><graphicname>page4string</graphicname><audioname>EPDL_hilo_esp</audioname></rollover><rollover number=\"5\"><location>0, 348</location><graphicname>ribbon</graphicname><audioname>EPDL_listón_esp</audioname></rollover></rollovers></page>";

                        // (11, 5): box at 263.60, 43.75 with width 500 and five rollovers.
                        case 5:
                            return "<page number=\"5\"><boxes><box number=\"1\"><location>263.60, 43.75</location><lines><line number=\"1\"><text>El papalote de Lupita vuela muy alto.</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor><width>500</width></box></boxes><rollovers><rollover number=\"1\"><location>556, 228</location><graphicname>page5cabin</graphicname><audioname>EPDL_cabaña_esp</audioname></rollover><rollover number=\"2\"><location>290, 382</location><graphicname>tail</graphicname><audioname>EPDL_cola_esp</audioname></rollover><rollover number=\"3\"><location>547, 215</location><graphicname>chimney</graphicname><audioname>EPDL_chimenea_esp</audioname></rollover><rollover number=\"4\"><location>125, 45</location><graphicname>kite</graphicname><audioname>EPDL_papalote_esp</audioname></rollover><rollover number=\"5\"><location>403, 505</location><graphicname>path</graphicname><audioname>EPDL_camino_esp</audioname></rollover></rollovers></page>";

                        // (11, 6): box at 37.60, 241.25 with width 350 and five rollovers.
                        case 6:
                            return "<page number=\"6\"><boxes><box number=\"1\"><location>37.60, 241.25</location><lines><line number=\"1\"><text>Tanto, que Lupita empieza a volar también.</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor><width>350</width></box></boxes><rollovers><rollover number=\"1\"><location>228, 503</location><graphicname>Beetle</graphicname><audioname>EPDL_insecto_esp</audioname></rollover><rollover number=\"2\"><location>435, 103</location><graphicname>eyes</graphicname><audioname>EPDL_ojos_esp</audioname></rollover><rollover number=\"3\"><location>440, 74</location><graphicname>page6curl</graphicname><audioname>EPDL_rizo_esp</audioname></rollover><rollover number=\"4\"><location>355, 60</location><graphicname>shirt</graphicname><audioname>EPDL_camiseta_esp</audioname></rollover><rollover number=\"5\"><location>671, 151</location><graphicname>page6cabin</graphicname><audioname>EPDL_cabaña_esp</audioname></rollover></rollovers></page>";

                        // (11, 7): box at 181.55, 43.25 with width 600, the widest in Book 11, and
                        // six rollovers.
                        case 7:
                            return "<page number=\"7\"><boxes><box number=\"1\"><location>181.55, 43.25</location><lines><line number=\"1\"><text>Y poco a poco se aleja de nosotros.</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor><width>600</width></box></boxes><rollovers><rollover number=\"1\"><location>222, 545</location><graphicname>Fangs</graphicname><audioname>EPDL_colmillos_esp</audioname></rollover><rollover number=\"2\"><location>331, 280</location><graphicname>palms</graphicname><audioname>EPDL_palmas_esp</audioname></rollover><rollover number=\"3\"><location>204, 328</location><graphicname>page7bow</graphicname><audioname>EPDL_moño_esp</audioname></rollover><rollover number=\"4\"><location>610, 202</location><graphicname>wing</graphicname><audioname>EPDL_ala_esp</audioname></rollover><rollover number=\"5\"><location>686, 452</location><graphicname>page7bracelet</graphicname><audioname>EPDL_pulsera_esp</audioname></rollover><rollover number=\"6\"><location>112, 449</location><graphicname>horns</graphicname><audioname>EPDL_cuernos_esp</audioname></rollover></rollovers></page>";

                        // (11, 8): box at 71.30, 388.25 with no width and seven rollovers, the
                        // most in Book 11.
                        case 8:
                            return "<page number=\"8\"><boxes><box number=\"1\"><location>71.30, 388.25</location><lines><line number=\"1\"><text>¡Ayúdenme!</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>469, 274</location><graphicname>Freckles</graphicname><audioname>EPDL_pecas_esp</audioname></rollover><rollover number=\"2\"><location>161, 54</location><graphicname>fingernails</graphicname><audioname>EPDL_uñas_esp</audioname></rollover><rollover number=\"3\"><location>483, 364</location><graphicname>necklace</graphicname><audioname>EPDL_collar_esp</audioname></rollover><rollover number=\"4\"><location>453, 130</location><graphicname>page8curl</graphicname><audioname>EPDL_rizo_esp</audioname></rollover><rollover number=\"5\"><location>402, 166</location><graphicname>eye_lashes</graphicname><audioname>EPDL_pestañas_esp</audioname></rollover><rollover number=\"6\"><location>236, 142</location><graphicname>page8bracelet</graphicname><audioname>EPDL_pulsera_esp</audioname></rollover><rollover number=\"7\"><location>350, 183</location><graphicname>page8earrings</graphicname><audioname>EPDL_aretes_esp</audioname></rollover></rollovers></page>";

                        // (11, 9): box at 245.10, 36.55 with width 500 and five rollovers.
                        case 9:
                            return "<page number=\"9\"><boxes><box number=\"1\"><location>245.10, 36.55</location><lines><line number=\"1\"><text>Corremos tras ella y tratamos de alcanzarla.</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor><width>500</width></box></boxes><rollovers><rollover number=\"1\"><location>229, 461</location><graphicname>mole</graphicname><audioname>EPDL_topo_esp</audioname></rollover><rollover number=\"2\"><location>327, 314</location><graphicname>fists</graphicname><audioname>EPDL_puños_esp</audioname></rollover><rollover number=\"3\"><location>41, 248</location><graphicname>mountain</graphicname><audioname>EPDL_montaña_esp</audioname></rollover><rollover number=\"4\"><location>200, 142</location><graphicname>fingers</graphicname><audioname>EPDL_dedos_esp</audioname></rollover><rollover number=\"5\"><location>32, 359</location><graphicname>Berries</graphicname><audioname>EPDL_moras_esp</audioname></rollover></rollovers></page>";

                        // (11, 10): box at 306.20, 46.25 with width 400 and five rollovers, one at
                        // 0, 91.
                        case 10:
                            return "<page number=\"10\"><boxes><box number=\"1\"><location>306.20, 46.25</location><lines><line number=\"1\"><text>Por fin, la alcanzamos y la ayudamos a bajar.</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor><width>400</width></box></boxes><rollovers><rollover number=\"1\"><location>661, 342</location><graphicname>page10bow</graphicname><audioname>EPDL_moño_esp</audioname></rollover><rollover number=\"2\"><location>24, 428</location><graphicname>squirrel</graphicname><audioname>EPDL_ardilla_esp</audioname></rollover><rollover number=\"3\"><location>363, 406</location><graphicname>fist</graphicname><audioname>EPDL_puños_esp</audioname></rollover><rollover number=\"4\"><location>121, 224</location><graphicname>page10earrings</graphicname><audioname>EPDL_aretes_esp</audioname></rollover><rollover number=\"5\"><location>0, 91</location><graphicname>page10string</graphicname><audioname>EPDL_hilo_esp</audioname></rollover></rollovers></page>";

                        // (11, 11): the only Book 11 page with textColor 255, 255, 255. Box at
                        // 60.20, 54.25 with width 300 and four rollovers, two at y 0.
                        case 11:
                            return "<page number=\"11\"><boxes><box number=\"1\"><location>60.20, 54.25</location><lines><line number=\"1\"><text>¡Uf! Lupita está a salvo.</text></line></lines><fontSize>38</fontSize><textColor>255, 255, 255</textColor><width>300</width></box></boxes><rollovers><rollover number=\"1\"><location>258, 383</location><graphicname>camp_fire</graphicname><audioname>EPDL_fogata_esp</audioname></rollover><rollover number=\"2\"><location>292, 348</location><graphicname>hot_dog</graphicname><audioname>EPDL_salchicha_esp</audioname></rollover><rollover number=\"3\"><location>368, 0</location><graphicname>trunk</graphicname><audioname>EPDL_tronco_esp</audioname></rollover><rollover number=\"4\"><location>616, 0</location><graphicname>owl</graphicname><audioname>EPDL_buho_esp</audioname></rollover></rollovers></page>";
                    }
                    break;

                #endregion

                #region Book12

                // Book 12 covers pages 1 to 11 at fontSize 38, with highlightColor 178,100,165 on
                // every page and textColor written without spaces. textColor is 0,0,0 on pages 1,
                // 2, 4, 5 and 6 and 255,255,255 on pages 3 and 7 to 11. Only pages 1, 3, 4, 6 and
                // 9 give a width. Graphic names use a tinypgN prefix, and audio names start with
                // DET_.
                case 12:
                    switch (page)
                    {
                        // (12, 1): box at 425, 192.75 with width 300 and four rollovers.
                        case 1:
                            return "<page number=\"1\"><boxes><box number=\"1\"><location>425, 192.75</location><lines><line number=\"1\"><text>¡Tiny! ¡Tiny! ¿Dónde estás?</text></line></lines><fontSize>38</fontSize><textColor>0,0,0</textColor><highlightColor>178,100,165</highlightColor><width>300</width></box></boxes><rollovers><rollover number=\"1\"><location>163, 385</location><graphicname>tinypg1jumprope</graphicname><audioname>DET_cuerda_esp</audioname></rollover><rollover number=\"2\"><location>0, 30</location><graphicname>tinypg1porch</graphicname><audioname>DET_porche_esp</audioname></rollover><rollover number=\"3\"><location>466, 60</location><graphicname>tinypg1birdhouse</graphicname><audioname>DET_casita_esp</audioname></rollover><rollover number=\"4\"><location>299, 273</location><graphicname>tinypg1bushes</graphicname><audioname>DET_arbustos_esp</audioname></rollover></rollovers></page>";

                        // (12, 2): box at 132.15, 74.30 with no width and five rollovers.
                        case 2:
                            return "<page number=\"2\"><boxes><box number=\"1\"><location>132.15, 74.30</location><lines><line number=\"1\"><text>¡Mira! Hay un hoyo en la cerca.</text></line></lines><fontSize>38</fontSize><textColor>0,0,0</textColor><highlightColor>178,100,165</highlightColor></box></boxes><rollovers><rollover number=\"1\"><location>134, 342</location><graphicname>tinypg2weed</graphicname><audioname>DET_maleza_esp</audioname></rollover><rollover number=\"2\"><location>134, 386</location><graphicname>tinypg2ladybug</graphicname><audioname>DET_catarina_esp</audioname></rollover><rollover number=\"3\"><location>317, 127</location><graphicname>tinypg2hole</graphicname><audioname>DET_hoyo_esp</audioname></rollover><rollover number=\"4\"><location>175, 5</location><graphicname>tinypg2board</graphicname><audioname>DET_tabla_esp</audioname></rollover><rollover number=\"5\"><location>222, 414</location><graphicname>tinypg2leaf</graphicname><audioname>DET_hoja_esp</audioname></rollover></rollovers></page>";

                        // (12, 3): first Book 12 page with textColor 255,255,255. Box at 55, 300
                        // with width 300 and six rollovers, one at 0, 0.
                        case 3:
                            return "<page number=\"3\"><boxes><box number=\"1\"><location>55, 300</location><lines><line number=\"1\"><text>¿Estará Tiny detrás del hospital?</text></line></lines><fontSize>38</fontSize><textColor>255,255,255</textColor><highlightColor>178,100,165</highlightColor><width>300</width></box></boxes><rollovers><rollover number=\"1\"><location>33, 65</location><graphicname>tinypg3ambulance</graphicname><audioname>DET_ambulancia_esp</audioname></rollover><rollover number=\"2\"><location>240, 125</location><graphicname>tinypg3cross</graphicname><audioname>DET_cruz_esp</audioname></rollover><rollover number=\"3\"><location>0, 0</location><graphicname>tinypg3building</graphicname><audioname>DET_edificio_esp</audioname></rollover><rollover number=\"4\"><location>319, 198</location><graphicname>tinypg3wheelchair</graphicname><audioname>DET_silla_de_ruedas_esp</audioname></rollover><rollover number=\"5\"><location>372, 324</location><graphicname>tinypg3bike</graphicname><audioname>DET_triciclo_esp</audioname></rollover><rollover number=\"6\"><location>396, 380</location><graphicname>tinypg3wheels2</graphicname><audioname>DET_ruedas_esp</audioname></rollover></rollovers></page>";

                        // (12, 4): box at 30, 215 with width 325, the widest in Book 12, and five
                        // rollovers.
                        case 4:
                            return "<page number=\"4\"><boxes><box number=\"1\"><location>30, 215</location><lines><line number=\"1\"><text>¿Estará debajo de un puente...?</text></line></lines><fontSize>38</fontSize><textColor>0,0,0</textColor><highlightColor>178,100,165</highlightColor><width>325</width></box></boxes><rollovers><rollover number=\"1\"><location>133, 397</location><graphicname>tinypg4sailboat</graphicname><audioname>DET_velero_esp</audioname></rollover><rollover number=\"2\"><location>0, 60</location><graphicname>tinypg4bridge</graphicname><audioname>DET_puente_esp</audioname></rollover><rollover number=\"3\"><location>427, 297</location><graphicname>tinypg4dress</graphicname><audioname>DET_vestido_esp</audioname></rollover><rollover number=\"4\"><location>0, 366</location><graphicname>tinypg4stream</graphicname><audioname>DET_arroyo_esp</audioname></rollover><rollover number=\"5\"><location>286, 128</location><graphicname>tinypg4hair</graphicname><audioname>DET_cabello_esp</audioname></rollover></rollovers></page>";

                        // (12, 5): box at 25, 475 with no width and four rollovers, the second at
                        // 0, 0.
                        case 5:
                            return "<page number=\"5\"><boxes><box number=\"1\"><location>25, 475</location><lines><line number=\"1\"><text>¿O al lado de la estación de bomberos?</text></line></lines><fontSize>38</fontSize><textColor>0,0,0</textColor><highlightColor>178,100,165</highlightColor></box></boxes><rollovers><rollover number=\"1\"><location>0, 237</location><graphicname>tinypg5sidewalk</graphicname><audioname>DET_vereda_esp</audioname></rollover><rollover number=\"2\"><location>0, 0</location><graphicname>tinypg5windshield</graphicname><audioname>DET_parabrisas_esp</audioname></rollover><rollover number=\"3\"><location>176, 185</location><graphicname>tinypg5headlight</graphicname><audioname>DET_faro_esp</audioname></rollover><rollover number=\"4\"><location>676, 199</location><graphicname>tinypg5firehydrant</graphicname><audioname>DET_hidrante_esp</audioname></rollover></rollovers></page>";

                        // (12, 6): box at 615, 300 with width 200, the narrowest in Book 12, and
                        // eight rollovers, the most in the book.
                        case 6:
                            return "<page number=\"6\"><boxes><box number=\"1\"><location>615, 300</location><lines><line number=\"1\"><text>¿Dónde estás, Tiny?</text></line></lines><fontSize>38</fontSize><textColor>0,0,0</textColor><highlightColor>178,100,165</highlightColor><width>200</width></box></boxes><rollovers><rollover number=\"1\"><location>483, 471</location><graphicname>tinypg6bracelet</graphicname><audioname>DET_pulsera_esp</audioname></rollover><rollover number=\"2\"><location>57, 0</location><graphicname>tinypg6helmet</graphicname><audioname>DET_casco_esp</audioname></rollover><rollover number=\"3\"><location>118, 59</location><graphicname>tinypg6bangs</graphicname><audioname>DET_flequillo_esp</audioname></rollover><rollover number=\"4\"><location>114, 296</location><graphicname>tinypg6sleeves</graphicname><audioname>DET_mangas_esp</audioname></rollover><rollover number=\"5\"><location>236, 163</location><graphicname>tinypg6eyes</graphicname><audioname>DET_ojos_esp</audioname></rollover><rollover number=\"6\"><location>133, 180</location><graphicname>tinypg6ears</graphicname><audioname>DET_orejas_esp</audioname></rollover><rollover number=\"7\"><location>296, 197</location><graphicname>tinypg6nose</graphicname><audioname>DET_nariz_esp</audioname></rollover><rollover number=\"8\"><location>35, 338</location><graphicname>tinypg6elbows</graphicname><audioname>DET_codos_esp</audioname></rollover></rollovers></page>";

                        // (12, 7): textColor 255,255,255 from here through page 11. Box at 65, 350
                        // with no width and five rollovers.
                        case 7:
                            return "<page number=\"7\"><boxes><box number=\"1\"><location>65, 350</location><lines><line number=\"1\"><text>¡Tiny! ¡Tiny! ¡Ven aquí!</text></line></lines><fontSize>38</fontSize><textColor>255,255,255</textColor><highlightColor>178,100,165</highlightColor></box></boxes><rollovers><rollover number=\"1\"><location>291, 116</location><graphicname>tinypg7fireplace</graphicname><audioname>DET_chimenea_esp</audioname></rollover><rollover number=\"2\"><location>490, 108</location><graphicname>tinypg7vase</graphicname><audioname>DET_florero_esp</audioname></rollover><rollover number=\"3\"><location>117, 174</location><graphicname>tinypg7pillow</graphicname><audioname>DET_almohada_esp</audioname></rollover><rollover number=\"4\"><location>79, 0</location><graphicname>tinypg7curtain</graphicname><audioname>DET_cortina_esp</audioname></rollover><rollover number=\"5\"><location>0, 331</location><graphicname>tinypg7rug</graphicname><audioname>DET_tapete_esp</audioname></rollover></rollovers></page>";

                        // (12, 8): the second and fifth rollovers both sit at 0, 0. Box at 190.20,
                        // 271.75 with no width and five rollovers in all.
                        case 8:
                            return "<page number=\"8\"><boxes><box number=\"1\"><location>190.20, 271.75</location><lines><line number=\"1\"><text>¿Estará en el guardarropas?</text></line></lines><fontSize>38</fontSize><textColor>255,255,255</textColor><highlightColor>178,100,165</highlightColor></box></boxes><rollovers><rollover number=\"1\"><location>215, 151</location><graphicname>tinypg8web</graphicname><audioname>DET_telaraña_esp</audioname></rollover><rollover number=\"2\"><location>0, 0</location><graphicname>tinypg8toolbox</graphicname><audioname>DET_caja_de_herramientas_esp</audioname></rollover><rollover number=\"3\"><location>335, 90</location><graphicname>tinypg8chain</graphicname><audioname>DET_cadena_esp</audioname></rollover><rollover number=\"4\"><location>10, 296</location><graphicname>tinypg8hanger</graphicname><audioname>DET_percha_esp</audioname></rollover><rollover number=\"5\"><location>0, 0</location><graphicname>tinypg8pole</graphicname><audioname>DET_barra_esp</audioname></rollover></rollovers></page>";

                        // (12, 9): box at 575.70, 60.10 with width 230 and six rollovers.
                        case 9:
                            return "<page number=\"9\"><boxes><box number=\"1\"><location>575.70, 60.10</location><lines><line number=\"1\"><text>¡Es hora de comer, Tiny!</text></line></lines><fontSize>38</fontSize><textColor>255,255,255</textColor><highlightColor>178,100,165</highlightColor><width>230</width></box></boxes><rollovers><rollover number=\"1\"><location>557, 254</location><graphicname>tinypg9cereal</graphicname><audioname>DET_cereal_esp</audioname></rollover><rollover number=\"2\"><location>641, 159</location><graphicname>tinypg9salt</graphicname><audioname>DET_sal_esp</audioname></rollover><rollover number=\"3\"><location>682, 192</location><graphicname>tinypg9pepper</graphicname><audioname>DET_pimienta_esp</audioname></rollover><rollover number=\"4\"><location>389, 20</location><graphicname>tinypg9toaster</graphicname><audioname>DET_tostador_esp</audioname></rollover><rollover number=\"5\"><location>191, 236</location><graphicname>tinypg9bowl</graphicname><audioname>DET_tazón_esp</audioname></rollover><rollover number=\"6\"><location>70, 48</location><graphicname>tinypg9face</graphicname><audioname>DET_cara_esp</audioname></rollover></rollovers></page>";

                        // (12, 10): box low at 225.30, 507.35 with no width and five rollovers.
                        case 10:
                            return "<page number=\"10\"><boxes><box number=\"1\"><location>225.30, 507.35</location><lines><line number=\"1\"><text>¡Ah…! ¡Te encontré!</text></line></lines><fontSize>38</fontSize><textColor>255,255,255</textColor><highlightColor>178,100,165</highlightColor></box></boxes><rollovers><rollover number=\"1\"><location>280, 123</location><graphicname>tinypg10railing</graphicname><audioname>DET_pasamanos_esp</audioname></rollover><rollover number=\"2\"><location>236, 249</location><graphicname>tinypg10post</graphicname><audioname>DET_poste_esp</audioname></rollover><rollover number=\"3\"><location>74, 357</location><graphicname>tinypg10stairs</graphicname><audioname>DET_escaleras_esp</audioname></rollover><rollover number=\"4\"><location>0, 211</location><graphicname>tinypg10girl</graphicname><audioname>DET_niña_esp</audioname></rollover><rollover number=\"5\"><location>383, 70</location><graphicname>tinypg10dog</graphicname><audioname>DET_perro_esp</audioname></rollover></rollovers></page>";

                        // (12, 11): box at 50.00, 50.30 with no width and six rollovers.
                        case 11:
                            return "<page number=\"11\"><boxes><box number=\"1\"><location>50.00, 50.30</location><lines><line number=\"1\"><text>¡Te quiero mucho, Tiny!</text></line></lines><fontSize>38</fontSize><textColor>255,255,255</textColor><highlightColor>178,100,165</highlightColor></box></boxes><rollovers><rollover number=\"1\"><location>461, 253</location><graphicname>tinypg11collar</graphicname><audioname>DET_collar_esp</audioname></rollover><rollover number=\"2\"><location>507, 349</location><graphicname>tinypg11tag</graphicname><audioname>DET_medalla_esp</audioname></rollover><rollover number=\"3\"><location>40, 517</location><graphicname>tinypg11carpet</graphicname><audioname>DET_alfombra_esp</audioname></rollover><rollover number=\"4\"><location>406, 272</location><graphicname>tinypg11tongue</graphicname><audioname>DET_lengua_esp</audioname></rollover><rollover number=\"5\"><location>435, 224</location><graphicname>tinypg11nose</graphicname><audioname>DET_nariz_esp</audioname></rollover><rollover number=\"6\"><location>662, 147</location><graphicname>tinypg11tail</graphicname><audioname>DET_cola_esp</audioname></rollover></rollovers></page>";
                    }
                    break;

                #endregion

                #region Book13

                // Book 13 covers pages 1 to 11 at fontSize 38. Only pages 5 and 11 have a
                // highlightColor, and textColor is 255, 255, 255 on pages 3 and 6 to 9. Width
                // appears on pages 1, 2, 4, 5, 7 and 11. Each page has three to six rollovers,
                // graphic names end in _ro, and audio names start with SUM_. Four of its returns
                // put the literal on the following line.
                case 13:
                    switch (page)
                    {
                        // (13, 1): box at 50.05, 34.50 with width 500 and six rollovers, the most
                        // in Book 13.
                        case 1:
                            return
                                "<page number=\"1\"><boxes><box number=\"1\"><location>50.05, 34.50</location><lines><line number=\"1\"><text>¡Vamos a acampar en el jardín esta noche!</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor><width>500</width></box></boxes><rollovers><rollover number=\"1\"><location>411, 375</location><graphicname>steps_ro</graphicname><audioname>SUM_escalones_esp</audioname></rollover><rollover number=\"2\"><location>740, 258</location><graphicname>knob_ro</graphicname><audioname>SUM_manija_esp</audioname></rollover><rollover number=\"3\"><location>0, 364</location><graphicname>fence_ro</graphicname><audioname>SUM_cerca_esp</audioname></rollover><rollover number=\"4\"><location>37, 281</location><graphicname>boy_ro</graphicname><audioname>SUM_niño_esp</audioname></rollover><rollover number=\"5\"><location>344, 171</location><graphicname>girl_ro</graphicname><audioname>SUM_niña_esp</audioname></rollover><rollover number=\"6\"><location>606, 418</location><graphicname>cat_ro</graphicname><audioname>SUM_gato</audioname></rollover></rollovers></page>";

                        // (13, 2): box at 18.55, 34.25 with width 400 and four rollovers, two
                        // touching an edge (59, 0 and 0, 508).
                        case 2:
                            return
                                "<page number=\"2\"><boxes><box number=\"1\"><location>18.55, 34.25</location><lines><line number=\"1\"><text>Primero, sacamos la casa de campaña.</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor><width>400</width></box></boxes><rollovers><rollover number=\"1\"><location>28, 271</location><graphicname>football_ro</graphicname><audioname>SUM_pelota_de_fútbol_esp</audioname></rollover><rollover number=\"2\"><location>50, 374</location><graphicname>peg_ro</graphicname><audioname>SUM_estaca_esp</audioname></rollover><rollover number=\"3\"><location>59, 0</location><graphicname>tent_ro</graphicname><audioname>SUM_tienda_de_campaña_esp</audioname></rollover><rollover number=\"4\"><location>0, 508</location><graphicname>bush_ro</graphicname><audioname>SUM_arbusto_esp</audioname></rollover></rollovers></page>";

                        // (13, 3): textColor 255, 255, 255 with no width. Box at 33.85, 18.00 with
                        // five rollovers.
                        case 3:
                            return "<page number=\"3\"><boxes><box number=\"1\"><location>33.85, 18.00</location><lines><line number=\"1\"><text>Luego, sacamos las bolsas de dormir.</text></line></lines><fontSize>38</fontSize><textColor>255, 255, 255</textColor></box></boxes><rollovers><rollover number=\"1\"><location>202, 269</location><graphicname>robe_ro</graphicname><audioname>SUM_pijama_esp</audioname></rollover><rollover number=\"2\"><location>0, 50</location><graphicname>roof_ro</graphicname><audioname>SUM_techo_esp</audioname></rollover><rollover number=\"3\"><location>612, 418</location><graphicname>zipper_ro</graphicname><audioname>SUM_cremallera_esp</audioname></rollover><rollover number=\"4\"><location>127, 261</location><graphicname>curl_ro</graphicname><audioname>SUM_rizo_esp</audioname></rollover><rollover number=\"5\"><location>199, 66</location><graphicname>sleepingbag_ro</graphicname><audioname>SUM_bolsa_de_dormir_esp</audioname></rollover></rollovers></page>";

                        // (13, 4): box at 15.05, 110.25 with width 450 and five rollovers.
                        case 4:
                            return "<page number=\"4\"><boxes><box number=\"1\"><location>15.05, 110.25</location><lines><line number=\"1\"><text>También traemos algo para comer y tomar.</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor><width>450</width></box></boxes><rollovers><rollover number=\"1\"><location>500, 408</location><graphicname>straw_ro</graphicname><audioname>SUM_popote_esp</audioname></rollover><rollover number=\"2\"><location>117, 507</location><graphicname>chips_ro</graphicname><audioname>SUM_papas_fritas_esp</audioname></rollover><rollover number=\"3\"><location>36, 319</location><graphicname>sodapop_ro</graphicname><audioname>SUM_refresco_esp</audioname></rollover><rollover number=\"4\"><location>131, 407</location><graphicname>popcorn_ro</graphicname><audioname>SUM_palomitas_de_maíz_esp</audioname></rollover><rollover number=\"5\"><location>108, 223</location><graphicname>tail_ro</graphicname><audioname>SUM_cola_esp</audioname></rollover></rollovers></page>";

                        // (13, 5): one of the two Book 13 pages with highlightColor 0, 0, 255. Box
                        // at 310.00, 0 with width 420 and five rollovers.
                        case 5:
                            return "<page number=\"5\"><boxes><box number=\"1\"><location>310.00, 0</location><lines><line number=\"1\"><text>Espera, ¿qué fue eso?</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor><highlightColor>0, 0, 255</highlightColor><width>420</width></box></boxes><rollovers><rollover number=\"1\"><location>498, 330</location><graphicname>flashlight_ro</graphicname><audioname>SUM_linterna_esp</audioname></rollover><rollover number=\"2\"><location>0, 400</location><graphicname>stuffedanimal_ro</graphicname><audioname>SUM_osito_de_peluche_esp</audioname></rollover><rollover number=\"3\"><location>135, 246</location><graphicname>ears_ro</graphicname><audioname>SUM_orejas_esp</audioname></rollover><rollover number=\"4\"><location>158, 122</location><graphicname>eyebrows_ro</graphicname><audioname>SUM_cejas_esp</audioname></rollover><rollover number=\"5\"><location>431, 315</location><graphicname>neck_ro</graphicname><audioname>SUM_cuello_esp</audioname></rollover></rollovers></page>";

                        // (13, 6): textColor 255, 255, 255 with no width. Box at 90.30, 38.75 with
                        // four rollovers, two at x 0.
                        case 6:
                            return
                                "<page number=\"6\"><boxes><box number=\"1\"><location>90.30, 38.75</location><lines><line number=\"1\"><text>Veo una sombra en los arbustos.</text></line></lines><fontSize>38</fontSize><textColor>255, 255, 255</textColor></box></boxes><rollovers><rollover number=\"1\"><location>518, 208</location><graphicname>knot_ro</graphicname><audioname>SUM_nudo_esp</audioname></rollover><rollover number=\"2\"><location>0, 0</location><graphicname>ivy_ro</graphicname><audioname>SUM_hierda_esp</audioname></rollover><rollover number=\"3\"><location>0, 290</location><graphicname>branch_ro</graphicname><audioname>SUM_rama_esp</audioname></rollover><rollover number=\"4\"><location>229, 515</location><graphicname>grass_ro</graphicname><audioname>SUM_pasto_esp</audioname></rollover></rollovers></page>";

                        // (13, 7): textColor 255, 255, 255 with width 400 at 223.00, 28.95, and
                        // four rollovers.
                        case 7:
                            return "<page number=\"7\"><boxes><box number=\"1\"><location>223.00, 28.95</location><lines><line number=\"1\"><text>Veo unos hombros grandes y negros.</text></line></lines><fontSize>38</fontSize><textColor>255, 255, 255</textColor><width>400</width></box></boxes><rollovers><rollover number=\"1\"><location>80, 109</location><graphicname>bat_ro</graphicname><audioname>SUM_murciélago_esp</audioname></rollover><rollover number=\"2\"><location>373, 429</location><graphicname>cricket_ro</graphicname><audioname>SUM_grillo_esp</audioname></rollover><rollover number=\"3\"><location>62, 34</location><graphicname>moon_ro</graphicname><audioname>SUM_luna_esp</audioname></rollover><rollover number=\"4\"><location>0, 400</location><graphicname>vine_ro</graphicname><audioname>SUM_enredadera_esp</audioname></rollover></rollovers></page>";

                        // (13, 8): textColor 255, 255, 255 with no width, box at 245.00, 530.20.
                        // It has three rollovers, the fewest in Book 13.
                        case 8:
                            return "<page number=\"8\"><boxes><box number=\"1\"><location>245.00, 530.20</location><lines><line number=\"1\"><text>Veo unos ojos amarillos.</text></line></lines><fontSize>38</fontSize><textColor>255, 255, 255</textColor></box></boxes><rollovers><rollover number=\"1\"><location>337, 318</location><graphicname>eyes_ro</graphicname><audioname>SUM_ojos_esp</audioname></rollover><rollover number=\"2\"><location>109, 297</location><graphicname>spider_ro</graphicname><audioname>SUM_araña_esp</audioname></rollover><rollover number=\"3\"><location>512, 217</location><graphicname>branches_ro</graphicname><audioname>SUM_ramas_esp</audioname></rollover></rollovers></page>";

                        // (13, 9): textColor 255, 255, 255 with no width, box at 200.00, 330.20.
                        // It has four rollovers, three at x 0.
                        case 9:
                            return "<page number=\"9\"><boxes><box number=\"1\"><location>200.00, 330.20</location><lines><line number=\"1\"><text>¿Será un monstruo?</text></line></lines><fontSize>38</fontSize><textColor>255, 255, 255</textColor></box></boxes><rollovers><rollover number=\"1\"><location>0, 509</location><graphicname>hose_ro</graphicname><audioname>SUM_manguera_esp</audioname></rollover><rollover number=\"2\"><location>0, 30</location><graphicname>shadow_ro</graphicname><audioname>SUM_sombra_esp</audioname></rollover><rollover number=\"3\"><location>0, 0</location><graphicname>tree_ro</graphicname><audioname>SUM_árbol_esp</audioname></rollover><rollover number=\"4\"><location>419, 163</location><graphicname>tent1_ro</graphicname><audioname>SUM_tienda_de_campaña_esp</audioname></rollover></rollovers></page>";

                        // (13, 10): textColor returns to 0, 0, 0, with no width. Box at 27.05,
                        // 28.25 with five rollovers.
                        case 10:
                            return "<page number=\"10\"><boxes><box number=\"1\"><location>27.05, 28.25</location><lines><line number=\"1\"><text>¡No! ¡Es nuestro gato!</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor></box></boxes><rollovers><rollover number=\"1\"><location>367, 500</location><graphicname>tag_ro</graphicname><audioname>SUM_placa_esp</audioname></rollover><rollover number=\"2\"><location>521, 20</location><graphicname>tail2_ro</graphicname><audioname>SUM_cola_esp</audioname></rollover><rollover number=\"3\"><location>198, 116</location><graphicname>ears2_ro</graphicname><audioname>SUM_orejas_esp</audioname></rollover><rollover number=\"4\"><location>257, 380</location><graphicname>collar_ro</graphicname><audioname>SUM_collar_esp</audioname></rollover><rollover number=\"5\"><location>0, 418</location><graphicname>leaves_ro</graphicname><audioname>SUM_arbusto_esp</audioname></rollover></rollovers></page>";

                        // (13, 11): the second page with highlightColor 0, 0, 255. Box at 22.05,
                        // 13.25 with width 400 and five rollovers.
                        case 11:
                            return
                                "<page number=\"11\"><boxes><box number=\"1\"><location>22.05, 13.25</location><lines><line number=\"1\"><text>¡El gato no nos da miedo!</text></line></lines><fontSize>38</fontSize><textColor>0, 0, 0</textColor><highlightColor>0, 0, 255</highlightColor><width>400</width></box></boxes><rollovers><rollover number=\"1\"><location>117, 125</location><graphicname>headlamp_ro</graphicname><audioname>SUM_lámpara_esp</audioname></rollover><rollover number=\"2\"><location>596, 119</location><graphicname>zipper2_ro</graphicname><audioname>SUM_cremallera_esp</audioname></rollover><rollover number=\"3\"><location>148, 312</location><graphicname>eyes2_ro</graphicname><audioname>SUM_ojos_esp</audioname></rollover><rollover number=\"4\"><location>530, 240</location><graphicname>curl2_ro</graphicname><audioname>SUM_rizo_esp</audioname></rollover><rollover number=\"5\"><location>514, 420</location><graphicname>chin_ro</graphicname><audioname>SUM_barbilla_esp</audioname></rollover></rollovers></page>";
                    }
                    break;

                #endregion

                #region Book14

                // Book 14 covers pages 1 to 8. Every box starts at x 20 with width 760 and
                // fontSize 30, and there is no highlightColor. Pages hold two to five text lines,
                // and every line after the first begins with a space. textColor is 255, 255, 255
                // on pages 3, 6 and 7. Audio names start with PER_.
                case 14:
                    switch (page)
                    {
                        // (14, 1): four text lines from 20, 420 and two rollovers.
                        case 1:
                            return
                                "<page number=\"1\"><boxes><box number=\"1\"><location>20, 420</location><lines><line number=\"1\"><text>¿Qué es esto?</text></line><line number=\"2\"><text> Esto es un mapa.</text></line><line number=\"3\"><text> Y en este mapa puedes ver un país muy bonito que se llama Perú.</text></line><line number=\"4\"><text> Perú está junto al océano más grande del mundo, el océano Pacífico.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>177, 0</location><graphicname>pg1_map</graphicname><audioname>PER_mapa_esp</audioname></rollover><rollover number=\"2\"><location>397, 218</location><graphicname>pg1_Peru</graphicname><audioname>PER_Perú_esp</audioname></rollover></rollovers></page>";

                        // (14, 2): four lines from 20, 400 and two rollovers.
                        case 2:
                            return
                                "<page number=\"2\"><boxes><box number=\"1\"><location>20, 400</location><lines><line number=\"1\"><text>¿Qué es esto?</text></line><line number=\"2\"><text> Esto es un animal que vive en Perú, la llama.</text></line><line number=\"3\"><text> Si tocas el pelo de una llama, verás que es muy suavecito.</text></line><line number=\"4\"><text> Las llamas son animales muy fuertes, y pueden cargar cosas muy pesadas.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>258, 25</location><graphicname>pg2_llama</graphicname><audioname>PER_llama_esp</audioname></rollover><rollover number=\"2\"><location>107, 49</location><graphicname>pg2_mountains</graphicname><audioname>PER_montañas_esp</audioname></rollover></rollovers></page>";

                        // (14, 3): textColor 255, 255, 255 with four lines from 20, 420 and one
                        // rollover.
                        case 3:
                            return
                                "<page number=\"3\"><boxes><box number=\"1\"><location>20, 420</location><lines><line number=\"1\"><text>¿Qué es esto?</text></line><line number=\"2\"><text> Esto es un pingüino.</text></line><line number=\"3\"><text> Este tipo de pingüino es especial porque es el único que vive en Perú.</text></line><line number=\"4\"><text> A los pingüinos les encanta nadar en el agua fría y comer muchos peces.</text></line></lines><fontSize>30</fontSize><textColor>255, 255, 255</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>333, 33</location><graphicname>pg3_penguin</graphicname><audioname>PER_pinguino_esp</audioname></rollover></rollovers></page>";

                        // (14, 4): three lines from 20, 395 and two rollovers, both at x 107.
                        case 4:
                            return
                                "<page number=\"4\"><boxes><box number=\"1\"><location>20, 395</location><lines><line number=\"1\"><text>¿Qué es esto?</text></line><line number=\"2\"><text> Esto es una ciudad muy antigua llamada Machu Picchu.</text></line><line number=\"3\"><text> Hace muchos, muchos años, un grupo de personas llamados Incas construyeron esta ciudad muy alto en las montañas.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>107, 167</location><graphicname>pg4_MachuPicchu</graphicname><audioname>PER_Machu_Picchu_esp</audioname></rollover><rollover number=\"2\"><location>107, 14</location><graphicname>pg4_Mountains</graphicname><audioname>PER_montañas_esp</audioname></rollover></rollovers></page>";

                        // (14, 5): four lines from 20, 405 and one rollover.
                        case 5:
                            return
                                "<page number=\"5\"><boxes><box number=\"1\"><location>20, 405</location><lines><line number=\"1\"><text>¿Qué es esto?</text></line><line number=\"2\"><text> Esto es una casita hecha por los Incas.</text></line><line number=\"3\"><text> Los Incas eran muy buenos constructores.</text></line><line number=\"4\"><text> Ellos usaban piedras grandes y chicas para hacer sus casas.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>106, 137</location><graphicname>pg5_house</graphicname><audioname>PER_casa_esp</audioname></rollover></rollovers></page>";

                        // (14, 6): textColor 255, 255, 255 with five lines, the most in Book 14,
                        // and one rollover.
                        case 6:
                            return
                                "<page number=\"6\"><boxes><box number=\"1\"><location>20, 420</location><lines><line number=\"1\"><text>¿Qué es esto?</text></line><line number=\"2\"><text> Aquí está una mujer que vive en Perú.</text></line><line number=\"3\"><text> ¿Sabes qué está haciendo?</text></line><line number=\"4\"><text> Está tejiendo hilos de hermosos colores.</text></line><line number=\"5\"><text> Así lo hacían los Incas hace muchos años.</text></line></lines><fontSize>30</fontSize><textColor>255, 255, 255</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>316, 50</location><graphicname>pg6_woman</graphicname><audioname>PER_mujer_esp</audioname></rollover></rollovers></page>";

                        // (14, 7): textColor 255, 255, 255 with four lines from 20, 420 and two
                        // rollovers.
                        case 7:
                            return
                                "<page number=\"7\"><boxes><box number=\"1\"><location>20, 420</location><lines><line number=\"1\"><text>¿Qué es esto?</text></line><line number=\"2\"><text> Esto es un rebozo de muchos colores.</text></line><line number=\"3\"><text> Algunas mujeres en Perú usan sus rebozos como mochilas para cargar cosas de un lugar a otro.</text></line><line number=\"4\"><text> Qué mochila tan bonita, ¿no crees?</text></line></lines><fontSize>30</fontSize><textColor>255, 255, 255</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>394, 32</location><graphicname>pg7_hat</graphicname><audioname>PER_sombrero_esp</audioname></rollover><rollover number=\"2\"><location>280, 137</location><graphicname>pg7_shawl</graphicname><audioname>PER_rebozo_esp</audioname></rollover></rollovers></page>";

                        // (14, 8): two lines from 20, 500, the lowest Book 14 box. It has six
                        // rollovers, the most in the book, the fourth at 0, 0.
                        case 8:
                            return
                                "<page number=\"8\"><boxes><box number=\"1\"><location>20, 500</location><lines><line number=\"1\"><text>Ahora ya sabes muchas cosas nuevas acerca de Perú.</text></line><line number=\"2\"><text> ¿Te gustaría visitar este país algún día?</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>525, 354</location><graphicname>pg8_house</graphicname><audioname>PER_casa_esp</audioname></rollover><rollover number=\"2\"><location>415, 248</location><graphicname>pg8_llama</graphicname><audioname>PER_llama_esp</audioname></rollover><rollover number=\"3\"><location>447, 173</location><graphicname>pg8_machupicchu</graphicname><audioname>PER_Machu_Picchu_esp</audioname></rollover><rollover number=\"4\"><location>0, 0</location><graphicname>pg8_map</graphicname><audioname>PER_mapa_esp</audioname></rollover><rollover number=\"5\"><location>625, 53</location><graphicname>pg8_penguin</graphicname><audioname>PER_pinguino_esp</audioname></rollover><rollover number=\"6\"><location>631, 213</location><graphicname>pg8_woman</graphicname><audioname>PER_mujer_esp</audioname></rollover></rollovers></page>";
                    }
                    break;

                #endregion

                #region Book15

                // Book 15 covers pages 1 to 7, each box starting at x 20 with width 760, fontSize
                // 30 and textColor 0, 0, 0. highlightColor appears only on pages 1, 3 and 6. Pages
                // hold three to five lines and one to three rollovers. Audio names start with
                // CUB_.
                case 15:
                    switch (page)
                    {
                        // (15, 1): highlightColor 0, 0, 255 with three lines from 20, 390 and two
                        // rollovers.
                        case 1:
                            return "<page number=\"1\"><boxes><box number=\"1\"><location>20, 390</location><lines><line number=\"1\"><text>¿Sabes cuál es el pájaro más pequeño del mundo?</text></line><line number=\"2\"><text> Se trata del zunzuncito, un pajarito tan chiquito como una abeja.</text></line><line number=\"3\"><text> Para encontrar al zunzuncito tienes que ir a un lugar muy especial llamado Cuba.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><highlightColor>0, 0, 255</highlightColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>283, 269</location><graphicname>pg1_Cuba</graphicname><audioname>CUB_cuba_esp</audioname></rollover><rollover number=\"2\"><location>22, 21</location><graphicname>pg1_map</graphicname><audioname>CUB_mapa_esp</audioname></rollover></rollovers></page>";

                        // (15, 2): no highlightColor. Four lines from 20, 445, and both rollovers
                        // at 0, 0.
                        case 2:
                            return "<page number=\"2\"><boxes><box number=\"1\"><location>20, 445</location><lines><line number=\"1\"><text>Cuba es una isla.</text></line><line number=\"2\"><text> Eso quiere decir que está rodeada de agua.</text></line><line number=\"3\"><text> Esta es La Habana, la ciudad más grande de Cuba.</text></line><line number=\"4\"><text> ¿Encontraremos al zunzuncito aquí? ¡Vamos a buscarlo!</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>0, 0</location><graphicname>pg2_LaHabana</graphicname><audioname>CUB_lahabana_esp</audioname></rollover><rollover number=\"2\"><location>0, 0</location><graphicname>pg2_ocean</graphicname><audioname>CUB_océano_esp</audioname></rollover></rollovers></page>";

                        // (15, 3): highlightColor with four lines from 20, 420; the fourth line is
                        // the only one after a first line in Book 15 without a leading space. Two
                        // rollovers.
                        case 3:
                            return "<page number=\"3\"><boxes><box number=\"1\"><location>20, 420</location><lines><line number=\"1\"><text>¡Mira este fuerte!</text></line><line number=\"2\"><text> Se construyó en La Habana hace muchos años para proteger la ciudad de temibles piratas.</text></line><line number=\"3\"><text> ¡Qué miedo!</text></line><line number=\"4\"><text>¡Ay! Pero el zunzuncito no está en el fuerte. ¡Vamos a seguir buscándolo!</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><highlightColor>0, 0, 255</highlightColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>184, 29</location><graphicname>pg3_fort</graphicname><audioname>CUB_fuerte_esp</audioname></rollover><rollover number=\"2\"><location>13, 160</location><graphicname>pg3_ocean</graphicname><audioname>CUB_océano_esp</audioname></rollover></rollovers></page>";

                        // (15, 4): five lines from 20, 365 and one rollover.
                        case 4:
                            return "<page number=\"4\"><boxes><box number=\"1\"><location>20, 365</location><lines><line number=\"1\"><text>¿Escuchas algo? ¡Es música!</text></line><line number=\"2\"><text> A la gente de Cuba le encanta bailar y cantar.</text></line><line number=\"3\"><text> Este instrumento musical se llama güiro. El güiro se hace con la concha de una fruta muy grande.</text></line><line number=\"4\"><text> Pero yo no veo al zunzuncito por ningún lado.</text></line><line number=\"5\"><text> ¿Se habrá metido dentro del güiro?</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>239, 23</location><graphicname>pg4_gourds</graphicname><audioname>CUB_guiro_esp</audioname></rollover></rollovers></page>";

                        // (15, 5): five lines from 20, 365, the same start as page 4, and three
                        // rollovers.
                        case 5:
                            return "<page number=\"5\"><boxes><box number=\"1\"><location>20, 365</location><lines><line number=\"1\"><text>¿De dónde viene todo ese ruido? ¡Es un partido de béisbol!</text></line><line number=\"2\"><text> A la gente de Cuba le encanta el béisbol.</text></line><line number=\"3\"><text> Lo juegan en las calles y van a los estadios cuando hay juegos.</text></line><line number=\"4\"><text> Pero el zunzuncito no está en el estadio.</text></line><line number=\"5\"><text> Tendremos que salir de La Habana si queremos encontrarlo.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>521, 58</location><graphicname>pg5_baseball</graphicname><audioname>CUB_pelota_de_béisbol_esp</audioname></rollover><rollover number=\"2\"><location>0, 20</location><graphicname>pg5_baseballglove</graphicname><audioname>CUB_guante_de_béisbol_esp</audioname></rollover><rollover number=\"3\"><location>102, 117</location><graphicname>pg5_bat</graphicname><audioname>CUB_bate_esp</audioname></rollover></rollovers></page>";

                        // (15, 6): highlightColor with five lines from 20, 420 and one rollover at
                        // 0, 23.
                        case 6:
                            return
                                "<page number=\"6\"><boxes><box number=\"1\"><location>20, 420</location><lines><line number=\"1\"><text>¡Mira todas estas cañas!</text></line><line number=\"2\"><text> Las cañas son plantas largas y delgaditas.</text></line><line number=\"3\"><text> En Cuba se siembran cañas todo el año.</text></line><line number=\"4\"><text> ¡Caramba! El zunzuncito tampoco está entre las cañas.</text></line><line number=\"5\"><text> ¿Dónde se habrá metido?</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><highlightColor>0, 0, 255</highlightColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>0, 23</location><graphicname>pg6_canes</graphicname><audioname>CUB_cañas_esp</audioname></rollover></rollovers></page>";

                        // (15, 7): four lines from 20, 440 and one rollover.
                        case 7:
                            return "<page number=\"7\"><boxes><box number=\"1\"><location>20, 440</location><lines><line number=\"1\"><text>Ya llegamos hasta el bosque.</text></line><line number=\"2\"><text> En Cuba hay muchos bosques llenos de animales muy bonitos.</text></line><line number=\"3\"><text> Espera... ¿ves lo que veo? ¡Es el zunzuncito!</text></line><line number=\"4\"><text> ¡Claro! El zunzuncito vive aquí, en los bosques de Cuba.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>315, 99</location><graphicname>pg7_hummingbird</graphicname><audioname>CUB_zunzuncito_esp</audioname></rollover></rollovers></page>";
                    }
                    break;

                #endregion

                #region Book16

                // Book 16 covers pages 1 to 7 with no highlightColor. fontSize is 30 on pages 1,
                // 2, 4 and 6 and 26 on pages 3, 5 and 7. Width is 760 except 780 on pages 2 and 4.
                // Pages 1 to 6 open with the same first line, and audio names start with GUA_.
                case 16:
                    switch (page)
                    {
                        // (16, 1): four lines at fontSize 30 from 20, 460 with width 760, and two
                        // rollovers.
                        case 1:
                            return "<page number=\"1\"><boxes><box number=\"1\"><location>20, 460</location><lines><line number=\"1\"><text>¿Qué ven tus ojitos, grandes y bonitos?</text></line><line number=\"2\"><text> Veo un mapa.</text></line><line number=\"3\"><text> Y en este mapa está un país muy bonito que se llama Guatemala.</text></line><line number=\"4\"><text> ¿Quieres conocerlo?</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>158, 213</location><graphicname>pg1_Guatemala</graphicname><audioname>GUA_guatemala_esp</audioname></rollover><rollover number=\"2\"><location>14, 20</location><graphicname>pg1_map</graphicname><audioname>GUA_mapa_esp</audioname></rollover></rollovers></page>";

                        // (16, 2): the only Book 16 box starting at x 10, with width 780, four
                        // lines and one rollover.
                        case 2:
                            return "<page number=\"2\"><boxes><box number=\"1\"><location>10, 420</location><lines><line number=\"1\"><text>¿Qué ven tus ojitos, grandes y bonitos?</text></line><line number=\"2\"><text> Veo un volcán. En Guatemala hay muchos volcanes.</text></line><line number=\"3\"><text> Los volcanes son como grandes montañas que tienen una abertura en el centro.</text></line><line number=\"4\"><text> Por ahí sale humo y lava.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>780</width></box></boxes><rollovers><rollover number=\"1\"><location>127, 62</location><graphicname>pg2_volcano</graphicname><audioname>GUA_volcán_esp</audioname></rollover></rollovers></page>";

                        // (16, 3): fontSize 26 for three lines from 20, 460, and one rollover.
                        case 3:
                            return "<page number=\"3\"><boxes><box number=\"1\"><location>20, 460</location><lines><line number=\"1\"><text>¿Qué ven tus ojitos, grandes y bonitos?</text></line><line number=\"2\"><text> Veo una pirámide.</text></line><line number=\"3\"><text> Esta pirámide la hicieron los Mayas, un grupo de personas que vivió hace mucho, mucho tiempo en Guatemala.</text></line></lines><fontSize>26</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>126, 26</location><graphicname>pg3_pyramid</graphicname><audioname>GUA_pirámide_esp</audioname></rollover></rollovers></page>";

                        // (16, 4): fontSize 30 and width 780, with four lines from 20, 430 and one
                        // rollover.
                        case 4:
                            return "<page number=\"4\"><boxes><box number=\"1\"><location>20, 430</location><lines><line number=\"1\"><text>¿Qué ven tus ojitos, grandes y bonitos?</text></line><line number=\"2\"><text> Veo un racimo de plátanos.</text></line><line number=\"3\"><text> Muchas personas en Guatemala trabajan en el campo.</text></line><line number=\"4\"><text> Ellos siembran plátanos, cañas, y otras frutas muy ricas.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>780</width></box></boxes><rollovers><rollover number=\"1\"><location>269, 18</location><graphicname>pg4_plantains</graphicname><audioname>GUA_plátanos_esp</audioname></rollover></rollovers></page>";

                        // (16, 5): fontSize 26 with three lines from 20, 460 and one rollover.
                        case 5:
                            return "<page number=\"5\"><boxes><box number=\"1\"><location>20, 460</location><lines><line number=\"1\"><text>¿Qué ven tus ojitos, grandes y bonitos?</text></line><line number=\"2\"><text> Veo un jaguar. Los jaguares viven en la selva de Guatemala.</text></line><line number=\"3\"><text> Son grandes y fuertes, y tienen manchas negras por todo el cuerpo.</text></line></lines><fontSize>26</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>171, 19</location><graphicname>pg5_jaguar</graphicname><audioname>GUA_jaguar_esp</audioname></rollover></rollovers></page>";

                        // (16, 6): fontSize 30 with three lines from 20, 420 and three rollovers.
                        case 6:
                            return "<page number=\"6\"><boxes><box number=\"1\"><location>20, 420</location><lines><line number=\"1\"><text>¿Qué ven tus ojitos, grandes y bonitos?</text></line><line number=\"2\"><text> Veo un mercado lleno de personas.</text></line><line number=\"3\"><text> Si vas a un mercado en Guatemala, encontrarás verduras frescas como zanahorias, ejotes y papas.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>127, 14</location><graphicname>pg6_carrots</graphicname><audioname>GUA_zanahorias_esp</audioname></rollover><rollover number=\"2\"><location>550, 191</location><graphicname>pg6_greenbeans</graphicname><audioname>GUA_ejotes_esp</audioname></rollover><rollover number=\"3\"><location>538, 107</location><graphicname>pg6_potatoes</graphicname><audioname>GUA_papas_esp</audioname></rollover></rollovers></page>";

                        // (16, 7): fontSize 26 with three lines from 20, 460. Its seven rollovers,
                        // the most in Book 16, all have y between 17 and 66.
                        case 7:
                            return "<page number=\"7\"><boxes><box number=\"1\"><location>20, 460</location><lines><line number=\"1\"><text>Ahora mis ojitos ya han visto muchas cosas de este maravilloso país.</text></line><line number=\"2\"><text> A mí me encantaron los volcanes y los jaguares.</text></line><line number=\"3\"><text> Y a ti, ¿qué es lo que más te gustó de Guatemala?</text></line></lines><fontSize>26</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>645, 66</location><graphicname>pg7_greenbeans</graphicname><audioname>GUA_ejotes_esp</audioname></rollover><rollover number=\"2\"><location>505, 53</location><graphicname>pg7_jaguar</graphicname><audioname>GUA_jaguar_esp</audioname></rollover><rollover number=\"3\"><location>15, 17</location><graphicname>pg7_map</graphicname><audioname>GUA_mapa_esp</audioname></rollover><rollover number=\"4\"><location>345, 44</location><graphicname>pg7_plantains</graphicname><audioname>GUA_plátanos_esp</audioname></rollover><rollover number=\"5\"><location>633, 46</location><graphicname>pg7_potatoes</graphicname><audioname>GUA_papas_esp</audioname></rollover><rollover number=\"6\"><location>203, 44</location><graphicname>pg7_pyramid</graphicname><audioname>GUA_pirámide_esp</audioname></rollover><rollover number=\"7\"><location>55, 41</location><graphicname>pg7_volcano</graphicname><audioname>GUA_volcán_esp</audioname></rollover></rollovers></page>";
                    }
                    break;

                #endregion

                #region Book17

                // Book 17 covers pages 1 to 7 and is the only book whose pages have no rollovers
                // element. Every box starts at x 20 with width 760, and fontSize is 30 except 29
                // on page 4. The text uses \" escapes for quotation marks. On pages 3 to 6, every
                // line after the first starts with a space followed by a \n newline escape.
                case 17:
                    switch (page)
                    {
                        // (17, 1): one text line in a box at 20, 460, and no rollovers element.
                        case 1:
                            return "<page number=\"1\"><boxes><box number=\"1\"><location>20, 460</location><lines><line number=\"1\"><text>La gallinita roja vivía feliz en su casita. Ella tenía tres amigos: el gato, el perro, y el pato.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes></page>";

                        // (17, 2): the \" escapes put literal double quotes inside the text
                        // element. One line at 20, 460.
                        case 2:
                            return "<page number=\"2\"><boxes><box number=\"1\"><location>20, 460</location><lines><line number=\"1\"><text>Un día, la gallinita roja halló semillitas de trigo y pensó: \"Haré pan para todos mis amigos.\"</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes></page>";

                        case 3:
                            return "<page number=\"3\"><boxes><box number=\"1\"><location>20, 335</location><lines><line number=\"1\"><text>Entonces, la gallinita roja dijo: \"¿Quién me ayuda a plantar estas semillitas?\"</text></line><line number=\"2\"><text> \n\"Yo no\", dijo el gato.</text></line><line number=\"3\"><text> \n\"Yo no\", dijo el perro.</text></line><line number=\"4\"><text> \n\"Yo no\", dijo el pato.</text></line><line number=\"5\"><text> \nLa gallinita plantó las semillitas solita. En pocos días ella tenía mucho trigo.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes></page>";

                        // (17, 4): the same five-line pattern from 20, 340, but at fontSize 29,
                        // the only Book 17 page not at 30.
                        case 4:
                            return "<page number=\"4\"><boxes><box number=\"1\"><location>20, 340</location><lines><line number=\"1\"><text>Entonces, la gallinita roja dijo: \"¿Quién me ayuda a moler este trigo?\"</text></line><line number=\"2\"><text> \n\"Yo no\", dijo el gato.</text></line><line number=\"3\"><text> \n\"Yo no\", dijo el perro.</text></line><line number=\"4\"><text> \n\"Yo no\", dijo el pato.</text></line><line number=\"5\"><text> \nLa gallinita molió el trigo solita. En pocas horas ella tenía mucha harina.</text></line></lines><fontSize>29</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes></page>";

                        // (17, 5): five lines from 20, 320, the highest-placed Book 17 box.
                        case 5:
                            return "<page number=\"5\"><boxes><box number=\"1\"><location>20, 320</location><lines><line number=\"1\"><text>Entonces, la gallinita roja dijo: \"¿Quién me ayuda a amasar esta harina?\"</text></line><line number=\"2\"><text> \n\"Yo no\", dijo el gato.</text></line><line number=\"3\"><text> \n\"Yo no\", dijo el perro.</text></line><line number=\"4\"><text> \n\"Yo no\", dijo el pato.</text></line><line number=\"5\"><text> \nLa gallinita hizo la masa solita y la llevó al horno. En pocos minutos el pan estaba listo.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes></page>";

                        // (17, 6): four lines from 20, 400, the last page using the space and \n
                        // line prefix.
                        case 6:
                            return "<page number=\"6\"><boxes><box number=\"1\"><location>20, 400</location><lines><line number=\"1\"><text>Entonces, la gallinita roja dijo: \"¿Quién me ayuda a comer un rico pan?\"</text></line><line number=\"2\"><text> \n\"Yo, yo\", dijo el gato.</text></line><line number=\"3\"><text> \n\"Yo, yo\", dijo el perro.</text></line><line number=\"4\"><text> \n\"Yo, yo\", dijo el pato.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes></page>";

                        // (17, 7): two lines from 20, 390. The first opens with an escaped quote;
                        // the second has a leading space but no \n.
                        case 7:
                            return "<page number=\"7\"><boxes><box number=\"1\"><location>20, 390</location><lines><line number=\"1\"><text>\"No, no, no\", dijo la gallinita. \"Planté las semillas solita. Molí el trigo solita. Hice la masa solita. Por eso, me comeré el pan solita.\"</text></line><line number=\"2\"><text> Desde ese día, el gato, el perro y el pato saben que hay que trabajar para poder gozar.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes></page>";
                    }
                    break;

                #endregion

                #region Book18

                // Book 18 covers pages 1 to 7, and every return in it puts the literal on the
                // following line. The box y is 20 on page 1, 40 on page 2 and 0 on pages 3 to 7.
                // fontSize ranges from 25 to 30 and width from 570 to 760. Audio names start with
                // EYSOH_rollover_.
                case 18:
                    switch (page)
                    {
                        // (18, 1): thirteen rollovers numbered 1 to 13, the most on any page in
                        // this method. Two text lines in a box at 50, 20 with width 650.
                        case 1:
                            return
                                "<page number=\"1\"><boxes><box number=\"1\"><location>50, 20</location><lines><line number=\"1\"><text>¡Hola! Me llamo Enrique y te quiero presentar a mi familia.</text></line><line number=\"2\"><text> Ella es mi mamá. Él es mi papá. Y ellos son mis once hermanos.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>650</width></box></boxes><rollovers><rollover number=\"1\"><location>222, 167</location><graphicname>e1_1</graphicname><audioname>EYSOH_rollover_one_esp</audioname></rollover><rollover number=\"2\"><location>353, 142</location><graphicname>e1_2</graphicname><audioname>EYSOH_rollover_two_esp</audioname></rollover><rollover number=\"3\"><location>508, 137</location><graphicname>e1_3</graphicname><audioname>EYSOH_rollover_three_esp</audioname></rollover><rollover number=\"4\"><location>639, 158</location><graphicname>e1_4</graphicname><audioname>EYSOH_rollover_four_esp</audioname></rollover><rollover number=\"5\"><location>196, 321</location><graphicname>e1_5</graphicname><audioname>EYSOH_rollover_five_esp</audioname></rollover><rollover number=\"6\"><location>289, 244</location><graphicname>e1_6</graphicname><audioname>EYSOH_rollover_six_esp</audioname></rollover><rollover number=\"7\"><location>423, 234</location><graphicname>e1_7</graphicname><audioname>EYSOH_rollover_seven_esp</audioname></rollover><rollover number=\"8\"><location>58, 433</location><graphicname>e1_8</graphicname><audioname>EYSOH_rollover_eight_esp</audioname></rollover><rollover number=\"9\"><location>181, 491</location><graphicname>e1_9</graphicname><audioname>EYSOH_rollover_nine_esp</audioname></rollover><rollover number=\"10\"><location>334, 432</location><graphicname>e1_10</graphicname><audioname>EYSOH_rollover_ten_esp</audioname></rollover><rollover number=\"11\"><location>394, 531</location><graphicname>e1_11</graphicname><audioname>EYSOH_rollover_eleven_esp</audioname></rollover><rollover number=\"12\"><location>0, 125</location><graphicname>e1_dad</graphicname><audioname>EYSOH_rollover_dad_esp</audioname></rollover><rollover number=\"13\"><location>0, 155</location><graphicname>e1_mom</graphicname><audioname>EYSOH_rollover_mom_esp</audioname></rollover></rollovers></page>";

                        // (18, 2): three lines at fontSize 30 in a box at 20, 40 with width 740,
                        // and four rollovers.
                        case 2:
                            return
                                "<page number=\"2\"><boxes><box number=\"1\"><location>20, 40</location><lines><line number=\"1\"><text>A mi me encanta tener once hermanos.</text></line><line number=\"2\"><text> Pero lo que no me gusta es ser el más chiquito de la familia.</text></line><line number=\"3\"><text> ¿Te digo por qué?</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>740</width></box></boxes><rollovers><rollover number=\"1\"><location>264, 321</location><graphicname>e2_eye</graphicname><audioname>EYSOH_rollover_ojos_esp</audioname></rollover><rollover number=\"2\"><location>265, 179</location><graphicname>e2_fin</graphicname><audioname>EYSOH_rollover_fin_esp</audioname></rollover><rollover number=\"3\"><location>270, 191</location><graphicname>e2_fish</graphicname><audioname>EYSOH_rollover_fish_esp</audioname></rollover><rollover number=\"4\"><location>546, 217</location><graphicname>e2_tail</graphicname><audioname>EYSOH_rollover_tail_esp</audioname></rollover></rollovers></page>";

                        // (18, 3): fontSize 25. The first line ends in four spaces and the third
                        // holds a long run of spaces, both kept as written. Box at 20, 0 with
                        // width 740 and four rollovers.
                        case 3:
                            return
                                "<page number=\"3\"><boxes><box number=\"1\"><location>20, 0</location><lines><line number=\"1\"><text>Ser chiquito no es muy bueno a la hora de ir a la escuela.    </text></line><line number=\"2\"><text> En la mañana, todos mis hermanos van a clases.</text></line><line number=\"3\"><text> Ellos        tienen mochilas muy bonitas. Y sus libros son muy interesantes.</text></line><line number=\"4\"><text> ¿Cuándo podré ir a la escuela?</text></line></lines><fontSize>25</fontSize><textColor>0, 0, 0</textColor><width>740</width></box></boxes><rollovers><rollover number=\"1\"><location>15, 284</location><graphicname>e3_backpack</graphicname><audioname>EYSOH_rollover_backpack_esp</audioname></rollover><rollover number=\"2\"><location>376, 441</location><graphicname>e3_coral</graphicname><audioname>EYSOH_rollover_coral_esp</audioname></rollover><rollover number=\"3\"><location>653, 289</location><graphicname>e3_mom</graphicname><audioname>EYSOH_rollover_mom_esp</audioname></rollover><rollover number=\"4\"><location>0, 76</location><graphicname>e3_rock</graphicname><audioname>EYSOH_rollover_rock_esp</audioname></rollover></rollovers></page>";

                        // (18, 4): fontSize 28 and width 750, with four lines from 20, 0. Four
                        // rollovers, the first two one unit apart (32, 239 and 33, 240).
                        case 4:
                            return
                                "<page number=\"4\"><boxes><box number=\"1\"><location>20, 0</location><lines><line number=\"1\"><text>Ser chiquito no es muy bueno a la hora de comer.</text></line><line number=\"2\"><text> Cuando mamá hace una rica ensalada de algas, todos nadan rápido hasta el comedor.</text></line><line number=\"3\"><text> Pero yo no tengo aletas anchas y fuertes como mis hermanos.</text></line><line number=\"4\"><text> ¡Siempre soy el último en llegar!</text></line></lines><fontSize>28</fontSize><textColor>0, 0, 0</textColor><width>750</width></box></boxes><rollovers><rollover number=\"1\"><location>32, 239</location><graphicname>e4_fin</graphicname><audioname>EYSOH_rollover_fin_esp</audioname></rollover><rollover number=\"2\"><location>33, 240</location><graphicname>e4_fish</graphicname><audioname>EYSOH_rollover_fish_esp</audioname></rollover><rollover number=\"3\"><location>235, 270</location><graphicname>e4_mom</graphicname><audioname>EYSOH_rollover_mom_esp</audioname></rollover><rollover number=\"4\"><location>141, 314</location><graphicname>e4_salad</graphicname><audioname>EYSOH_rollover_salad_esp</audioname></rollover></rollovers></page>";

                        // (18, 5): fontSize 29 and width 760, with four lines from 20, 0 and four
                        // rollovers.
                        case 5:
                            return
                                "<page number=\"5\"><boxes><box number=\"1\"><location>20, 0</location><lines><line number=\"1\"><text>Ser chiquito no es muy bueno a la hora de salir a jugar.</text></line><line number=\"2\"><text> Mis hermanos nunca quieren jugar conmigo. Dicen que soy muy chiquito.</text></line><line number=\"3\"><text> A menos que juguemos a las escondidillas.</text></line><line number=\"4\"><text> ¡En eso sí les gano a todos!</text></line></lines><fontSize>29</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>0, 249</location><graphicname>e5_eye</graphicname><audioname>EYSOH_rollover_eye_esp</audioname></rollover><rollover number=\"2\"><location>15, 138</location><graphicname>e5_fin</graphicname><audioname>EYSOH_rollover_fin_esp</audioname></rollover><rollover number=\"3\"><location>0, 131</location><graphicname>e5_fish</graphicname><audioname>EYSOH_rollover_fish_esp</audioname></rollover><rollover number=\"4\"><location>581, 222</location><graphicname>e5_glasses</graphicname><audioname>EYSOH_rollover_glasses_esp</audioname></rollover></rollovers></page>";

                        // (18, 6): fontSize 25, with a box at 10, 0, width 580, five lines and
                        // four rollovers.
                        case 6:
                            return
                                "<page number=\"6\"><boxes><box number=\"1\"><location>10, 0</location><lines><line number=\"1\"><text>Como soy pequeño, me puedo esconder en muchos lugares.</text></line><line number=\"2\"><text> Me escondo entre corales.</text></line><line number=\"3\"><text> Me escondo detrás de anclas viejas.</text></line><line number=\"4\"><text> Me escondo debajo de estrellas de mar.</text></line><line number=\"5\"><text> ¡Nadie me puede encontrar!</text></line></lines><fontSize>25</fontSize><textColor>0, 0, 0</textColor><width>580</width></box></boxes><rollovers><rollover number=\"1\"><location>103, 93</location><graphicname>e6_anchor</graphicname><audioname>EYSOH_rollover_anchor_esp</audioname></rollover><rollover number=\"2\"><location>0, 68</location><graphicname>e6_fish</graphicname><audioname>EYSOH_rollover_fish_esp</audioname></rollover><rollover number=\"3\"><location>0, 328</location><graphicname>e6_sand</graphicname><audioname>EYSOH_rollover_sand_esp</audioname></rollover><rollover number=\"4\"><location>0, 293</location><graphicname>e6_sea_star</graphicname><audioname>EYSOH_rollover_sea_star_esp</audioname></rollover></rollovers></page>";

                        // (18, 7): fontSize 30 and width 570, the narrowest in Book 18, with two
                        // lines and three rollovers.
                        case 7:
                            return
                                "<page number=\"7\"><boxes><box number=\"1\"><location>20, 0</location><lines><line number=\"1\"><text>Bueno, creo que ser chiquito no es tan malo después de todo.</text></line><line number=\"2\"><text> ¡Sobre todo si tengo once hermanos que me cuidan y me quieren mucho!</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>570</width></box></boxes><rollovers><rollover number=\"1\"><location>54, 34</location><graphicname>e7_brother</graphicname><audioname>EYSOH_rollover_brother_esp</audioname></rollover><rollover number=\"2\"><location>50, 413</location><graphicname>e7_glasses</graphicname><audioname>EYSOH_rollover_glasses_esp</audioname></rollover><rollover number=\"3\"><location>229, 47</location><graphicname>e7_sister</graphicname><audioname>EYSOH_rollover_sister_esp</audioname></rollover></rollovers></page>";
                    }
                    break;

                #endregion

                #region Book19

                // Book 19 covers pages 1 to 7, each box starting at x 20 with width 760 and
                // fontSize 30. The box y runs from 380 to 470, and pages hold two to four lines
                // and one to four rollovers. Audio names start with LAG_rollover_.
                case 19:
                    switch (page)
                    {
                        // (19, 1): two lines from 20, 470, the first ending in a space, and three
                        // rollovers.
                        case 1:
                            return
                                "<page number=\"1\"><boxes><box number=\"1\"><location>20, 470</location><lines><line number=\"1\"><text>¡Ven conmigo! </text></line><line number=\"2\"><text> ¡Vamos a explorar el mar!</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>304, 233</location><graphicname>a1_clam</graphicname><audioname>LAG_rollover_giant_clam_esp</audioname></rollover><rollover number=\"2\"><location>90, 275</location><graphicname>a1_coral</graphicname><audioname>LAG_rollover_coral_esp</audioname></rollover><rollover number=\"3\"><location>163, 62</location><graphicname>a1_diver</graphicname><audioname>LAG_rollover_scuba_diver_esp</audioname></rollover></rollovers></page>";

                        // (19, 2): three lines from 20, 420 and three rollovers.
                        case 2:
                            return
                                "<page number=\"2\"><boxes><box number=\"1\"><location>20, 420</location><lines><line number=\"1\"><text>Hoy te voy a mostrar un animal enorme: la almeja gigante.</text></line><line number=\"2\"><text> ¡Pero no tengas miedo!</text></line><line number=\"3\"><text> La almeja gigante no es peligrosa.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>266, 202</location><graphicname>a2_clam</graphicname><audioname>LAG_rollover_giant_clam_esp</audioname></rollover><rollover number=\"2\"><location>185, 253</location><graphicname>a2_coral</graphicname><audioname>LAG_rollover_coral_esp</audioname></rollover><rollover number=\"3\"><location>194, 139</location><graphicname>a2_fish</graphicname><audioname>LAG_rollover_fish_esp</audioname></rollover></rollovers></page>";

                        // (19, 3): three lines from 20, 400 and two rollovers.
                        case 3:
                            return
                                "<page number=\"3\"><boxes><box number=\"1\"><location>20, 400</location><lines><line number=\"1\"><text>Para empezar, la almeja gigante tiene un cuerpo muy blandito.</text></line><line number=\"2\"><text> ¡Y no tiene huesos!</text></line><line number=\"3\"><text> Por eso, la almeja cuenta con un caparazón súper duro que la protege de otros animales.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>155, 89</location><graphicname>a3_clam</graphicname><audioname>LAG_rollover_giant_clam_esp</audioname></rollover><rollover number=\"2\"><location>116, 29</location><graphicname>a3_sand</graphicname><audioname>LAG_rollover_sand_esp</audioname></rollover></rollovers></page>";

                        // (19, 4): three lines from 20, 380, the highest-placed Book 19 box, and
                        // two rollovers at the same x, 266.
                        case 4:
                            return
                                "<page number=\"4\"><boxes><box number=\"1\"><location>20, 380</location><lines><line number=\"1\"><text>Sobre su caparazón, la almeja gigante tiene unas plantitas llamadas algas.</text></line><line number=\"2\"><text> Estas plantitas le dan a la almeja la comida que necesita.</text></line><line number=\"3\"><text> A cambio, la almeja permite que las algas vivan sobre ella.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>266, 37</location><graphicname>a4_algae</graphicname><audioname>LAG_rollover_algae_esp</audioname></rollover><rollover number=\"2\"><location>266, 109</location><graphicname>a4_shell</graphicname><audioname>LAG_rollover_shell_esp</audioname></rollover></rollovers></page>";

                        // (19, 5): four lines from 20, 390 and three rollovers.
                        case 5:
                            return
                                "<page number=\"5\"><boxes><box number=\"1\"><location>20, 390</location><lines><line number=\"1\"><text>A las almejas gigantes les encantan las aguas calientitas del mar.</text></line><line number=\"2\"><text> Ellas viven entre corales y rocas.</text></line><line number=\"3\"><text> Y no les gusta mudarse.</text></line><line number=\"4\"><text> Si encuentran un lugar bonito para vivir, se quedan ahí para toda su vida.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>420, 198</location><graphicname>a5_clam</graphicname><audioname>LAG_rollover_giant_clam_esp</audioname></rollover><rollover number=\"2\"><location>220, 29</location><graphicname>a5_coral</graphicname><audioname>LAG_rollover_coral_esp</audioname></rollover><rollover number=\"3\"><location>259, 37</location><graphicname>a5_fish</graphicname><audioname>LAG_rollover_fish_esp</audioname></rollover></rollovers></page>";

                        // (19, 6): four lines from 20, 390 and one rollover.
                        case 6:
                            return
                                "<page number=\"6\"><boxes><box number=\"1\"><location>20, 390</location><lines><line number=\"1\"><text>Las almejas gigantes tienen hermosos colores.</text></line><line number=\"2\"><text> ¡Hay almejas azules, verdes, amarillas y moradas!</text></line><line number=\"3\"><text> Y, ¿sabías que no hay dos almejas gigantes iguales?</text></line><line number=\"4\"><text> Cada una es especial, ¡como tú!</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>130, 70</location><graphicname>a6_clam</graphicname><audioname>LAG_rollover_giant_clam_esp</audioname></rollover></rollovers></page>";

                        // (19, 7): three lines from 20, 420 and four rollovers, the most in Book
                        // 19, two of them at x 137.
                        case 7:
                            return
                                "<page number=\"7\"><boxes><box number=\"1\"><location>20, 420</location><lines><line number=\"1\"><text>Ahora ya sabes muchas cosas acerca de las almejas gigantes.</text></line><line number=\"2\"><text> Espero que te haya gustado nuestro recorrido por el mar.</text></line><line number=\"3\"><text> ¡Hasta la próxima!</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>439, 155</location><graphicname>a7_clam</graphicname><audioname>LAG_rollover_giant_clam_esp</audioname></rollover><rollover number=\"2\"><location>137, 175</location><graphicname>a7_coral</graphicname><audioname>LAG_rollover_coral_esp</audioname></rollover><rollover number=\"3\"><location>203, 57</location><graphicname>a7_diver</graphicname><audioname>LAG_rollover_scuba_diver_esp</audioname></rollover><rollover number=\"4\"><location>137, 152</location><graphicname>a7_sand</graphicname><audioname>LAG_rollover_sand_esp</audioname></rollover></rollovers></page>";
                    }
                    break;

                #endregion

                #region Book20

                // Book 20 covers pages 1 to 6, each box starting at x 20 with width 760 and
                // fontSize 30. The box y runs from 360 to 460, pages hold three to six lines, and
                // each page has one or two rollovers. Audio names start with EEDM_.
                case 20:
                    switch (page)
                    {
                        // (20, 1): three lines from 20, 460 and one rollover.
                        case 1:
                            return
                                "<page number=\"1\"><boxes><box number=\"1\"><location>20, 460</location><lines><line number=\"1\"><text>¿Alguna vez has visto un erizo de mar?</text></line><line number=\"2\"><text> ¡Cuidado!</text></line><line number=\"3\"><text> No te acerques mucho porque te puedes pinchar.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>159, 20</location><graphicname>e1_sea_urchin</graphicname><audioname>EEDM_seaurchin_esp</audioname></rollover></rollovers></page>";

                        // (20, 2): six lines from 20, 370, the most lines on any page in this
                        // method, and one rollover.
                        case 2:
                            return
                                "<page number=\"2\"><boxes><box number=\"1\"><location>20, 370</location><lines><line number=\"1\"><text>El erizo de mar es un animal curioso.</text></line><line number=\"2\"><text> No tiene ojos ni brazos.</text></line><line number=\"3\"><text> ¡Y tiene espinas muy filosas!</text></line><line number=\"4\"><text> Las espinas son peligrosas para ti.</text></line><line number=\"5\"><text> Pero para el erizo son muy importantes.</text></line><line number=\"6\"><text> ¿Sabes por qué?</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>209, 20</location><graphicname>e2_spikes</graphicname><audioname>EEDM_spikes_esp</audioname></rollover></rollovers></page>";

                        // (20, 3): four lines from 20, 360, the highest-placed Book 20 box, and
                        // two rollovers.
                        case 3:
                            return
                                "<page number=\"3\"><boxes><box number=\"1\"><location>20, 360</location><lines><line number=\"1\"><text>Las espinas del erizo lo protegen y lo ayudan a atrapar su comida.</text></line><line number=\"2\"><text> Al erizo le encantan las algas y los caracoles.</text></line><line number=\"3\"><text> Pero cuando come, el erizo no sólo usa sus espinas.</text></line><line number=\"4\"><text> ¡También usa sus pies!</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>161, 67</location><graphicname>e3_sea_urchin</graphicname><audioname>EEDM_seaurchin_esp</audioname></rollover><rollover number=\"2\"><location>179, 21</location><graphicname>e3_snail</graphicname><audioname>EEDM_snail_esp</audioname></rollover></rollovers></page>";

                        // (20, 4): five lines from 20, 380 and one rollover.
                        case 4:
                            return
                                "<page number=\"4\"><boxes><box number=\"1\"><location>20, 380</location><lines><line number=\"1\"><text>Los pies del erizo de mar no son como los tuyos.</text></line><line number=\"2\"><text> Son tubos largos y delgaditos.</text></line><line number=\"3\"><text> Y son muy útiles.</text></line><line number=\"4\"><text> Con sus pies, el erizo se sostiene mientras come.</text></line><line number=\"5\"><text> Además, los pies del erizo le ayudan a respirar y a ver.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>155, 23</location><graphicname>e4_sea_urchin_feet</graphicname><audioname>EEDM_seaurchinfeet_esp</audioname></rollover></rollovers></page>";

                        // (20, 5): three lines from 20, 400 and two rollovers.
                        case 5:
                            return
                                "<page number=\"5\"><boxes><box number=\"1\"><location>20, 400</location><lines><line number=\"1\"><text>Los erizos viven en el fondo del mar.</text></line><line number=\"2\"><text> Los puedes ver entre los corales y cerca de las estrellas de mar.</text></line><line number=\"3\"><text> A veces los puedes encontrar en la playa o sobre las rocas.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>192, 154</location><graphicname>e5_algae</graphicname><audioname>EEDM_algae_esp</audioname></rollover><rollover number=\"2\"><location>416, 110</location><graphicname>e5_sea_urchin</graphicname><audioname>EEDM_seaurchin_esp</audioname></rollover></rollovers></page>";

                        // (20, 6): three lines from 20, 400 and two rollovers, the second at 149,
                        // 0.
                        case 6:
                            return
                                "<page number=\"6\"><boxes><box number=\"1\"><location>20, 400</location><lines><line number=\"1\"><text>Aunque tienen espinas, los erizos de mar son buenos vecinos.</text></line><line number=\"2\"><text> Ellos ayudan a mantener limpio el lugar donde viven.</text></line><line number=\"3\"><text> Así, los erizos cuidan del mar y a los animales que viven en él.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>275, 162</location><graphicname>e6_crab</graphicname><audioname>EEDM_crab_esp</audioname></rollover><rollover number=\"2\"><location>149, 0</location><graphicname>e6_sea_urchin</graphicname><audioname>EEDM_seaurchin_esp</audioname></rollover></rollovers></page>";
                        }
                    break;

                #endregion

                #region Book21

                // Book 21 covers pages 1 to 8. Each page has a single long text line, at fontSize
                // 30 on pages 1 to 3 and 25 on pages 4 to 8. Widths are 760, 760, 730, 710, 740,
                // 710, 710 and 710. Each page has four to eight rollovers, and audio names start
                // with LPYLE_.
                case 21:
                    switch (page)
                    {
                        // (21, 1): one line at fontSize 30 from 20, 515, the lowest Book 21 box,
                        // and five rollovers.
                        case 1:
                            return
                                "<page number=\"1\"><boxes><box number=\"1\"><location>20, 515</location><lines><line number=\"1\"><text>Había una vez, una linda princesita que vivía en un castillo cerca del mar.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>97, 142</location><graphicname>p1_castle</graphicname><audioname>LPYLE_castle_esp</audioname></rollover><rollover number=\"2\"><location>0, 300</location><graphicname>p1_sand</graphicname><audioname>LPYLE_sand_esp</audioname></rollover><rollover number=\"3\"><location>80, 243</location><graphicname>p1_sea_star</graphicname><audioname>LPYLE_sea_star_esp</audioname></rollover><rollover number=\"4\"><location>94, 316</location><graphicname>p1_sea</graphicname><audioname>LPYLE_sea_esp</audioname></rollover><rollover number=\"5\"><location>347, 161</location><graphicname>p1_princess</graphicname><audioname>LPYLE_princess_esp</audioname></rollover></rollovers></page>";

                        // (21, 2): one line from 20, 400 with width 760 and five rollovers.
                        case 2:
                            return
                                "<page number=\"2\"><boxes><box number=\"1\"><location>20, 400</location><lines><line number=\"1\"><text>Una noche clara, antes de dormir, la princesa descubrió una estrella muy bonita. La estrella era pequeña, pero su luz era tan hermosa y blanca como la espuma del mar.</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>760</width></box></boxes><rollovers><rollover number=\"1\"><location>238, 258</location><graphicname>p2_dress</graphicname><audioname>LPYLE_dress_esp</audioname></rollover><rollover number=\"2\"><location>257, 225</location><graphicname>p2_hair</graphicname><audioname>LPYLE_hair_esp</audioname></rollover><rollover number=\"3\"><location>87, 16</location><graphicname>p2_lamp</graphicname><audioname>LPYLE_lamp_esp</audioname></rollover><rollover number=\"4\"><location>254, 207</location><graphicname>p2_sea</graphicname><audioname>LPYLE_sea_esp</audioname></rollover><rollover number=\"5\"><location>443, 91</location><graphicname>p2_star</graphicname><audioname>LPYLE_star_esp</audioname></rollover></rollovers></page>";

                        // (21, 3): box at 50, 395 with width 730, escaped quotes in the text, and
                        // four rollovers.
                        case 3:
                            return
                                "<page number=\"3\"><boxes><box number=\"1\"><location>50, 395</location><lines><line number=\"1\"><text>La princesita, quien era traviesa y muy curiosa, pensó: \"Al cielo iré, y esa hermosa estrellita para mí cortaré\".</text></line></lines><fontSize>30</fontSize><textColor>0, 0, 0</textColor><width>730</width></box></boxes><rollovers><rollover number=\"1\"><location>608, 156</location><graphicname>p3_ear</graphicname><audioname>LPYLE_ear_esp</audioname></rollover><rollover number=\"2\"><location>468, 162</location><graphicname>p3_eyes</graphicname><audioname>LPYLE_eyes_esp</audioname></rollover><rollover number=\"3\"><location>480, 104</location><graphicname>p3_face</graphicname><audioname>LPYLE_face_esp</audioname></rollover><rollover number=\"4\"><location>436, 53</location><graphicname>p3_hair</graphicname><audioname>LPYLE_hair_esp</audioname></rollover></rollovers></page>";

                        // (21, 4): fontSize 25 from this page on. Box at 60, 380 with width 710
                        // and five rollovers.
                        case 4:
                            return
                                "<page number=\"4\"><boxes><box number=\"1\"><location>60, 380</location><lines><line number=\"1\"><text>Feliz, la princesa partió rumbo al cielo. Cruzó el ancho mar y pasó cerquita de la luna que iluminaba su camino. Al llegar, se dio cuenta que el cielo era un lugar maravilloso, lleno de estrellas de todos tamaños.</text></line></lines><fontSize>25</fontSize><textColor>0, 0, 0</textColor><width>710</width></box></boxes><rollovers><rollover number=\"1\"><location>222, 0</location><graphicname>p4_cloud</graphicname><audioname>LPYLE_cloud_esp</audioname></rollover><rollover number=\"2\"><location>77, 182</location><graphicname>p4_moon</graphicname><audioname>LPYLE_moon_esp</audioname></rollover><rollover number=\"3\"><location>371, 98</location><graphicname>p4_princess</graphicname><audioname>LPYLE_princess_esp</audioname></rollover><rollover number=\"4\"><location>0, 293</location><graphicname>p4_sea</graphicname><audioname>LPYLE_sea_esp</audioname></rollover><rollover number=\"5\"><location>464, 82</location><graphicname>p4_star</graphicname><audioname>LPYLE_star_esp</audioname></rollover></rollovers></page>";

                        // (21, 5): box on the top edge at 20, 0 with width 740 and five rollovers.
                        case 5:
                            return
                                "<page number=\"5\"><boxes><box number=\"1\"><location>20, 0</location><lines><line number=\"1\"><text>Cuando encontró su estrellita, la princesa corrió emocionada. Subiéndose encima de una nube, y con mucho cuidadito, la princesa la cortó. \"La tengo, por fin la tengo\", dijo. Y sin quitarle la vista ni un minuto, regresó al castillo.</text></line></lines><fontSize>25</fontSize><textColor>0, 0, 0</textColor><width>740</width></box></boxes><rollovers><rollover number=\"1\"><location>281, 315</location><graphicname>p5_arms</graphicname><audioname>LPYLE_arms_esp</audioname></rollover><rollover number=\"2\"><location>291, 283</location><graphicname>p5_ears</graphicname><audioname>LPYLE_ears_esp</audioname></rollover><rollover number=\"3\"><location>325, 256</location><graphicname>p5_eyes</graphicname><audioname>LPYLE_eyes_esp</audioname></rollover><rollover number=\"4\"><location>168, 162</location><graphicname>p5_hair</graphicname><audioname>LPYLE_hair_esp</audioname></rollover><rollover number=\"5\"><location>343, 363</location><graphicname>p5_hands</graphicname><audioname>LPYLE_hands_esp</audioname></rollover></rollovers></page>";

                        // (21, 6): box at 60, 380, the same as page 4, with width 710 and five
                        // rollovers.
                        case 6:
                            return
                                "<page number=\"6\"><boxes><box number=\"1\"><location>60, 380</location><lines><line number=\"1\"><text>Pero al regresar, la princesa encontró a su papá, el Rey, muy enojado. ¿Dónde has estado? ¿Te busqué y no te hallé? ¿Y qué es eso que tienes en las manos? La princesa dijo la verdad: \"Yo me fui no sé por qué. Por las olas fui al cielo, vi la estrella y la corté.\"</text></line></lines><fontSize>25</fontSize><textColor>0, 0, 0</textColor><width>710</width></box></boxes><rollovers><rollover number=\"1\"><location>581, 2</location><graphicname>p6_crown</graphicname><audioname>LPYLE_crown_esp</audioname></rollover><rollover number=\"2\"><location>2, 93</location><graphicname>p6_flowers</graphicname><audioname>LPYLE_flower_esp</audioname></rollover><rollover number=\"3\"><location>371, 24</location><graphicname>p6_king</graphicname><audioname>LPYLE_king_esp</audioname></rollover><rollover number=\"4\"><location>34, 29</location><graphicname>p6_moon</graphicname><audioname>LPYLE_moon_esp</audioname></rollover><rollover number=\"5\"><location>102, 165</location><graphicname>p6_princess</graphicname><audioname>LPYLE_princess_esp</audioname></rollover></rollovers></page>";

                        // (21, 7): box near the top at 50, 15 with width 710 and seven rollovers.
                        case 7:
                            return
                                "<page number=\"7\"><boxes><box number=\"1\"><location>50, 15</location><lines><line number=\"1\"><text>El rey contestó muy enfadado : \"¿No te he dicho que las estrellas del cielo no debes cortar? Un castigo has de tener: vuelve al cielo y lo tomado vas ahora a devolver\". La princesa estaba muy triste. ¿Cómo podía perder su hermosa estrella?</text></line></lines><fontSize>25</fontSize><textColor>0, 0, 0</textColor><width>710</width></box></boxes><rollovers><rollover number=\"1\"><location>384, 189</location><graphicname>p7_cape</graphicname><audioname>LPYLE_cape_esp</audioname></rollover><rollover number=\"2\"><location>288, 361</location><graphicname>p7_dress</graphicname><audioname>LPYLE_dress_esp</audioname></rollover><rollover number=\"3\"><location>466, 203</location><graphicname>p7_eyebrows</graphicname><audioname>LPYLE_eyebrow_esp</audioname></rollover><rollover number=\"4\"><location>2, 253</location><graphicname>p7_flower</graphicname><audioname>LPYLE_flower_esp</audioname></rollover><rollover number=\"5\"><location>464, 240</location><graphicname>p7_moustache</graphicname><audioname>LPYLE_mustache_esp</audioname></rollover><rollover number=\"6\"><location>516, 304</location><graphicname>p7_pants</graphicname><audioname>LPYLE_pants_esp</audioname></rollover><rollover number=\"7\"><location>419, 190</location><graphicname>p7_shirt</graphicname><audioname>LPYLE_shirt_esp</audioname></rollover></rollovers></page>";

                        // (21, 8): box at 60, 370 with width 710 and eight rollovers, the most in
                        // Book 21. This is the last literal in the method.
                        case 8:
                            return
                                "<page number=\"8\"><boxes><box number=\"1\"><location>60, 370</location><lines><line number=\"1\"><text>El jardinero del cielo, quien caminaba por ahí, escuchó lo que pasaba. Con voz suave y tierna explicó: \"Querido rey, en el cielo a la princesa esa estrella le ofrecí. Y con muy buena razón, pues las estrellas del cielo son para todos los niños de buen corazón\".</text></line></lines><fontSize>25</fontSize><textColor>0, 0, 0</textColor><width>710</width></box></boxes><rollovers><rollover number=\"1\"><location>250, 106</location><graphicname>p8_beard</graphicname><audioname>LPYLE_beard_esp</audioname></rollover><rollover number=\"2\"><location>176, 272</location><graphicname>p8_boot</graphicname><audioname>LPYLE_boot_esp</audioname></rollover><rollover number=\"3\"><location>448, 77</location><graphicname>p8_cape</graphicname><audioname>LPYLE_cape_esp</audioname></rollover><rollover number=\"4\"><location>575, 4</location><graphicname>p8_crown</graphicname><audioname>LPYLE_crown_esp</audioname></rollover><rollover number=\"5\"><location>372, 215</location><graphicname>p8_dress</graphicname><audioname>LPYLE_dress_esp</audioname></rollover><rollover number=\"6\"><location>199, 66</location><graphicname>p8_hat</graphicname><audioname>LPYLE_hat_esp</audioname></rollover><rollover number=\"7\"><location>543, 81</location><graphicname>p8_moustache</graphicname><audioname>LPYLE_mustache_esp</audioname></rollover><rollover number=\"8\"><location>123, 115</location><graphicname>p8_sack</graphicname><audioname>LPYLE_sack_esp</audioname></rollover></rollovers></page>";
                    }
                    // Reached for Book 21 pages outside 1 to 8, such as (21, 9). Because 21 is
                    // below 22, the LUT test fails and the method returns string.Empty.
                    break;

                    #endregion
            }
            
            // Both tests must pass. Leaving dataFromLUT at its null default, or asking for books 1
            // to 21 with an unmatched page, skips this branch. Example: (22, 4, data) enters it,
            // while (21, 9, data) and (22, 4) return the empty string. The page number is passed
            // along with the data, and the converter's string is returned unchanged.
            if (dataFromLUT != null && bookNumber >= 22)
            {
                // Convert the passed data from the LUT to XML so we can
                // return the XML as a string
                return (_dataConverter.GetXMLBookData(dataFromLUT, page));
            }
            
            // Reached for unknown books, pages past a book's last case, page 0 or negative pages,
            // and books 22 and up called without data. For instance, (0, 1), (30, 2) and (4, 10)
            // all end here.
            return string.Empty;
        }
    }
}
