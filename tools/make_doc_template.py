#!/usr/bin/env python3
"""Writes src/Ralnono/OpenXml/RalnonoDocTemplate.docx, the built-in template the Word writer of the
reports (DocxHelper) and DefaultStyleSheet open: the styles the writer asks for by id, the document
defaults, the bullet and multi-level list prototypes and one empty A4 section."""
import os, zipfile

W = 'xmlns:w="http://schemas.openxmlformats.org/wordprocessingml/2006/main" xmlns:r="http://schemas.openxmlformats.org/officeDocument/2006/relationships"'

def pstyle(sid, name, based="Normal", ppr="", rpr="", default=False, link=None):
    d = ' w:default="1"' if default else ''
    b = f'<w:basedOn w:val="{based}"/>' if based else ''
    l = f'<w:link w:val="{link}"/>' if link else ''
    return (f'<w:style w:type="paragraph"{d} w:styleId="{sid}"><w:name w:val="{name}"/>{b}<w:next w:val="Normal"/>{l}'
            f'<w:qFormat/><w:pPr>{ppr}</w:pPr><w:rPr>{rpr}</w:rPr></w:style>')

def cstyle(sid, name, rpr="", default=False, link=None):
    d = ' w:default="1"' if default else ''
    l = f'<w:link w:val="{link}"/>' if link else ''
    based = '' if default else '<w:basedOn w:val="DefaultParagraphFont"/>'
    return f'<w:style w:type="character"{d} w:styleId="{sid}"><w:name w:val="{name}"/>{based}{l}<w:rPr>{rpr}</w:rPr></w:style>'

sizes = {1: 32, 2: 26, 3: 24, 4: 22, 5: 20, 6: 20, 7: 18, 8: 18}
styles = [
    pstyle("Normal", "Normal", based=None, default=True),
    cstyle("DefaultParagraphFont", "Default Paragraph Font", default=True),
    '<w:style w:type="table" w:default="1" w:styleId="TableNormal"><w:name w:val="Normal Table"/><w:tblPr><w:tblInd w:w="0" w:type="dxa"/>'
    '<w:tblCellMar><w:top w:w="0" w:type="dxa"/><w:left w:w="108" w:type="dxa"/><w:bottom w:w="0" w:type="dxa"/><w:right w:w="108" w:type="dxa"/></w:tblCellMar></w:tblPr></w:style>',
    '<w:style w:type="numbering" w:default="1" w:styleId="NoList"><w:name w:val="No List"/></w:style>',
    pstyle("Title", "Title", rpr='<w:b/><w:sz w:val="48"/>', link="TitleChar", ppr='<w:spacing w:after="240"/>'),
    cstyle("TitleChar", "Title Char", rpr='<w:b/><w:sz w:val="48"/>', link="Title"),
]
for i in range(1, 9):
    styles.append(pstyle(f"Heading{i}", f"heading {i}", ppr=f'<w:keepNext/><w:spacing w:before="240" w:after="60"/><w:outlineLvl w:val="{i-1}"/>',
                         rpr=f'<w:b/><w:sz w:val="{sizes[i]}"/>', link=f"Heading{i}Char"))
    styles.append(cstyle(f"Heading{i}Char", f"Heading {i} Char", rpr=f'<w:b/><w:sz w:val="{sizes[i]}"/>', link=f"Heading{i}"))
styles += [
    pstyle("Subtitle", "Subtitle", rpr='<w:sz w:val="28"/>', link="SubtitleChar"),
    cstyle("SubtitleChar", "Subtitle Char", rpr='<w:sz w:val="28"/>', link="Subtitle"),
    cstyle("Hyperlink", "Hyperlink", rpr='<w:color w:val="0563C1"/><w:u w:val="single"/>'),
    cstyle("UnresolvedMention", "Unresolved Mention", rpr='<w:color w:val="605E5C"/>'),
    '<w:style w:type="table" w:styleId="TableGrid"><w:name w:val="Table Grid"/><w:basedOn w:val="TableNormal"/><w:tblPr><w:tblBorders>'
    + ''.join(f'<w:{s} w:val="single" w:sz="4" w:space="0" w:color="auto"/>' for s in ("top", "left", "bottom", "right", "insideH", "insideV"))
    + '</w:tblBorders></w:tblPr></w:style>',
    pstyle("ListParagraph", "List Paragraph", ppr='<w:ind w:left="720"/><w:contextualSpacing/>'),
    pstyle("BlockQuote", "Block Quote", ppr='<w:ind w:left="567" w:right="567"/>', rpr='<w:i/>'),
]
styles_xml = (f'<?xml version="1.0" encoding="UTF-8" standalone="yes"?><w:styles {W}><w:docDefaults><w:rPrDefault><w:rPr>'
              '<w:rFonts w:ascii="Arial" w:hAnsi="Arial" w:cs="Arial"/><w:sz w:val="18"/><w:szCs w:val="18"/></w:rPr></w:rPrDefault>'
              '<w:pPrDefault><w:pPr><w:spacing w:after="0" w:line="240" w:lineRule="auto"/></w:pPr></w:pPrDefault></w:docDefaults>'
              + ''.join(styles) + '</w:styles>')

def lvls(bullet):
    out = []
    for i in range(9):
        if bullet:
            out.append(f'<w:lvl w:ilvl="{i}"><w:start w:val="1"/><w:numFmt w:val="bullet"/><w:lvlText w:val="\u2022"/><w:lvlJc w:val="left"/>'
                       f'<w:pPr><w:ind w:left="{360 * (i + 1)}" w:hanging="360"/></w:pPr></w:lvl>')
        else:
            text = ".".join(f"%{j + 1}" for j in range(i + 1)) + "."
            out.append(f'<w:lvl w:ilvl="{i}"><w:start w:val="1"/><w:numFmt w:val="decimal"/><w:lvlText w:val="{text}"/><w:lvlJc w:val="left"/>'
                       f'<w:pPr><w:ind w:left="{360 * (i + 1)}" w:hanging="360"/></w:pPr></w:lvl>')
    return "".join(out)

numbering_xml = (f'<?xml version="1.0" encoding="UTF-8" standalone="yes"?><w:numbering {W}>'
                 f'<w:abstractNum w:abstractNumId="0"><w:nsid w:val="4B1D0001"/><w:multiLevelType w:val="hybridMultilevel"/><w:name w:val="ralnonoBullet"/>{lvls(True)}</w:abstractNum>'
                 f'<w:abstractNum w:abstractNumId="1"><w:nsid w:val="4B1D0002"/><w:multiLevelType w:val="multilevel"/><w:name w:val="ralnonoMultiLevelList"/>{lvls(False)}</w:abstractNum>'
                 '<w:num w:numId="1"><w:abstractNumId w:val="0"/></w:num><w:num w:numId="2"><w:abstractNumId w:val="1"/></w:num></w:numbering>')

document_xml = (f'<?xml version="1.0" encoding="UTF-8" standalone="yes"?><w:document {W}><w:body><w:p/>'
                '<w:sectPr><w:pgSz w:w="11906" w:h="16838"/><w:pgMar w:top="1000" w:right="1000" w:bottom="1000" w:left="1000" w:header="567" w:footer="567" w:gutter="0"/></w:sectPr>'
                '</w:body></w:document>')

content_types = ('<?xml version="1.0" encoding="UTF-8" standalone="yes"?><Types xmlns="http://schemas.openxmlformats.org/package/2006/content-types">'
                 '<Default Extension="rels" ContentType="application/vnd.openxmlformats-package.relationships+xml"/><Default Extension="xml" ContentType="application/xml"/>'
                 '<Override PartName="/word/document.xml" ContentType="application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml"/>'
                 '<Override PartName="/word/styles.xml" ContentType="application/vnd.openxmlformats-officedocument.wordprocessingml.styles+xml"/>'
                 '<Override PartName="/word/numbering.xml" ContentType="application/vnd.openxmlformats-officedocument.wordprocessingml.numbering+xml"/></Types>')
rels = ('<?xml version="1.0" encoding="UTF-8" standalone="yes"?><Relationships xmlns="http://schemas.openxmlformats.org/package/2006/relationships">'
        '<Relationship Id="rId1" Type="http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument" Target="word/document.xml"/></Relationships>')
doc_rels = ('<?xml version="1.0" encoding="UTF-8" standalone="yes"?><Relationships xmlns="http://schemas.openxmlformats.org/package/2006/relationships">'
            '<Relationship Id="rId1" Type="http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles" Target="styles.xml"/>'
            '<Relationship Id="rId2" Type="http://schemas.openxmlformats.org/officeDocument/2006/relationships/numbering" Target="numbering.xml"/></Relationships>')

out = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "src", "Ralnono", "OpenXml", "RalnonoDocTemplate.docx")
with zipfile.ZipFile(out, "w", zipfile.ZIP_DEFLATED) as z:
    for name, data in (("[Content_Types].xml", content_types), ("_rels/.rels", rels), ("word/document.xml", document_xml),
                       ("word/_rels/document.xml.rels", doc_rels), ("word/styles.xml", styles_xml), ("word/numbering.xml", numbering_xml)):
        info = zipfile.ZipInfo(name, date_time=(2020, 1, 1, 0, 0, 0))
        info.compress_type = zipfile.ZIP_DEFLATED
        z.writestr(info, data.encode("utf-8"))
print(out)
