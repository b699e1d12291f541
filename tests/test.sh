#!/usr/bin/env bash
# Drives the running page over HTTP on the sample database; started by ./run.sh test
export LC_ALL=C
URL=http://127.0.0.1:8080/Inventory_MonthlyStock/
IDS="Inventory_MonthlyStock.aspx?StaffID=1&StaffRoleID=1&LangID=1"
pass=0 fail=0
sql() { mariadb pos -e "$1"; }
get() { page=$(curl -s "$URL$1"); }
# post PAGE BUTTON [curl args]: opens the page, then posts the button's postback
post() {
    local fields=()
    get "$1"
    for name in __VIEWSTATE __VIEWSTATEGENERATOR __EVENTVALIDATION; do
        fields+=(--form-string "$name=$(grep -o "name=\"$name\" id=\"$name\" value=\"[^\"]*" <<< "$page" | sed 's/.*value="//')")
    done
    page=$(curl -s "$URL$1" "${fields[@]}" --form-string "$2=x" "${@:3}")
}
# check NAME PATTERN...: passes when the page holds each pattern, or lacks each one written !PATTERN
check() {
    local name=$1 p
    shift
    for p; do
        if [[ $p == !* ]]; then grep -q -- "${p#!}" <<< "$page"; else ! grep -q -- "$p" <<< "$page"; fi && { echo "FAIL $name: $p"; fail=$((fail + 1)); return; }
    done
    echo "ok $name"
    pass=$((pass + 1))
}

for i in $(seq 60); do curl -sf -o /dev/null "$URL$IDS" && break; sleep 1; done

lastMonth=$(date -d "$(date +%Y-%m-15) -1 month" +%-m)
get "$IDS"
check "open the page" '<span id="lbl_1_1">Monthly Stock Count</span>' '"staffId":1,"staffRole":1,"langId":1' \
    '<option selected="selected" value="1">Main Store</option>' '<option value="2">Kitchen</option>' \
    "<option selected=\"selected\" value=\"$lastMonth\">" '<span id="lbl_2_8">Count the stock of the month</span>' '!display:none;'
get "Inventory_MonthlyStock.aspx?StaffID=1&StaffRoleID=1&LangID=2"
check "labels in the language asked" '<span id="lbl_1_1">ตรวจนับสต๊อกประจำเดือน</span>' '<span id="lbl_4_7">หน่วย</span>'
get "Inventory_MonthlyStock.aspx?StaffID=1&StaffRoleID=2&LangID=1"
check "inventories of the staff role only" 'value="1">Main Store' '!Kitchen'
get "Inventory_MonthlyStock.aspx?LangID=1"
check "no staff ids closes the window" 'window.close()' '!Main Store'

sql "UPDATE ProgramPropertyValue SET PropertyValue='0'"
get "$IDS"
sql "UPDATE ProgramPropertyValue SET PropertyValue='1'"
check "property 22 off hides the count sheet buttons" 'id="btnExportStockCount" style="display:none;"' \
    'id="btnImportStockCount" style="display:none;"' 'id="btnExportStock" />'

sql "INSERT INTO Document VALUES (9, 1, 10, 2, CURDATE())"
get "$IDS"
sql "DELETE FROM Document WHERE DocumentID=9"
check "a transfer this month locks the month to count" "disabled=\"disabled\" id=\"ddlCountStockMonth\"" \
    "<option selected=\"selected\" value=\"$(date +%-m)\">" "<span id=\"txtLastTransferDate\">$(date +%d\ %B\ %Y)" \
    '<span id="lbl_2_8">This month has not ended yet</span>'

post "$IDS" btnExportStock
check "export stock of the month in the count unit" '"No.","Code","Name","Stock","Count","Difference","Unit"' \
    '"1","M001","Coffee Beans","3.50","0","0","kg"' '"3","M003","Cups","3.00","0","0","box"'
post "$IDS" btnExportStockCount
check "export stock count sheet" '"Code","Name","Count","Unit"' '"M002","Milk","0.00","ml"'

post "$IDS" btnExportStock --form-string DocumentID=3
check "export a stock count document" '"1","M001","Coffee Beans","3.50","3.20","-0.30","kg"' '"2","M002","Milk","10.00","0.00","-10.00","l"'
sql "INSERT INTO Document VALUES (8, 1, 7, 1, CURDATE())"
post "$IDS" btnExportStock --form-string DocumentID=8
sql "DELETE FROM Document WHERE DocumentID=8"
check "export a document with no lines" '"No.","Code","Name","Stock","Count","Difference","Unit"' '!"1"' '!Error'
sql "INSERT INTO DocDetailTemp VALUES (3, 1, 2, 9, 10, 'l')"
post "$IDS" btnExportStock --form-string DocumentID=3
sql "DELETE FROM DocDetailTemp"
check "document lines being counted come first" '"1","M002","Milk","10.00","9.00","-1.00","l"' '!M001'

get "$IDS&DocumentID=3&DocumentShopID=1&Action=1"
check "back from an import" "alert('Refresh Data');" 'displayMaterial();'
post "$IDS" btnImportStockCount --form-string DocumentID=3
IMPORT="ImportStockcountFromFile.aspx?RequestFormID=MonthlyStock&DocumentTypeID=7&DocumentID=3&DocumentShopID=1&LangID=1&StaffID=1"
check "import opens the import page" "window.open('$IMPORT'"
post "$IDS" btnExportStockCount --form-string DocumentID=3
sed 's/"3.20"/"1,234.50"/; s/"Milk","0.00"/"Milk","8"/' <<< "$page" > run/sheet.csv
post "$IMPORT" btnImport -F fileStockCount=@run/sheet.csv
check "import a filled stock count sheet" 'window.opener.location' "&DocumentID=3&DocumentShopID=1&Action=1'"
post "$IDS" btnExportStock --form-string DocumentID=3
check "export shows the imported counts" '"1","M001","Coffee Beans","3.50","1,234.50","1,231.00","kg"' '"2","M002","Milk","10.00","8.00","-2.00","l"'
sql "DELETE FROM DocDetailTemp"
post "${IMPORT/DocumentID=3/DocumentID=0}" btnImport -F fileStockCount=@run/sheet.csv
page+=" TempLines:$(mariadb -N pos -e 'SELECT COUNT(*) FROM DocDetailTemp')"
check "import with no document writes nothing" 'has no lines' '!opener' 'TempLines:0$'
post "$IMPORT" btnImport
page+=" TempLines:$(mariadb -N pos -e 'SELECT COUNT(*) FROM DocDetailTemp')"
check "import with no file writes nothing" 'Choose the filled' '!opener' 'TempLines:0$'

echo "$pass passed, $fail failed"
[ $fail = 0 ]
